/// <summary>
/// Lists five upgrade categories, from Damage through Armor to GoldGain.
/// </summary>
public enum UpgradeLevels
{
	Damage,
	Range,
	Health,
	Armor,
	GoldGain
}
