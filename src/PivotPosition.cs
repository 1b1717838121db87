/// <summary>
/// Names five pivot positions; Center is declared first and is the default.
/// </summary>
public enum PivotPosition
{
	Center,
	Bottom,
	BottomLeft,
	BottomCenter,
	CenterLeft,
}
