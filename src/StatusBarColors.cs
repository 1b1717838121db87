/// <summary>
/// Offers three status bar colors; red is declared first and is the default.
/// </summary>
public enum StatusBarColors
{
	red,
	green,
	blue
}
