/// <summary>
/// Holds a node's status; Open is zero, so a default value is Open, not Unvisited.
/// </summary>
public enum NodeStatus
{
Open,
Closed,
Unvisited
}
