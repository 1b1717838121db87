/// <summary>
/// Marks a point as either a plain waypoint or a tower slot.
/// </summary>
public enum WaypointType
{
	Waypoint,
	TowerSlot
}
