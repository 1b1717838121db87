/// <summary>
/// Tags damage with one of five types, including Healing and Poison.
/// </summary>
public enum DamageType
{
Standard,
Magic,
Healing,
Poison,
MagicSpecial
}
