/// <summary>
/// Names two currencies; XP is declared first and so equals zero.
/// </summary>
public enum Currency{
	XP,
	VP
}
