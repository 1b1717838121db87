/// <summary>
/// Selects one of two game languages, with ENGLISH as the zero default.
/// </summary>
public enum GameLanguages
{
	ENGLISH,
	GERMAN
}
