/// <summary>
/// Lists four difficulty settings; Easy is zero, so it is the default.
/// </summary>
public enum DifficultyLevels
{
	Easy,
	Medium,
	Hard,
	Endless
}
