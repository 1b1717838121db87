/// <summary>
/// Classifies shop items into four kinds, the last being WorldUpgrade.
/// </summary>
public enum ShopItemType
{
	Item,
	Weapon,
	Skill,
	WorldUpgrade
}
