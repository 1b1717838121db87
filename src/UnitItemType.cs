/// <summary>
/// Lists five unit item kinds, from SpecialAttack to Resurrection.
/// </summary>
public enum UnitItemType
{
	SpecialAttack,
	EliteUnit,
	MobileInfantry,
	ResetXP,
	Resurrection
}
