/// <summary>
/// Lists six movement modes, with Patrol as the zero default and Stopped last.
/// </summary>
public enum MoveState { Patrol, MoveToPoint, MoveToUnit, MoveToPosition, FollowPath, Stopped}
