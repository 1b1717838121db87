/// <summary>
/// Marks an in-game drop as one of two drop kinds.
/// </summary>
public enum InGameType 
{
	XPDrop,
	VPDrop
}
