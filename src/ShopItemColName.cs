/// <summary>
/// Lists ten shop item fields, including paired DE and EN name and description entries.
/// </summary>
public enum ShopItemColName
{
	ShopItemType,
	Character,
	Itemrank,
	NameDE,
	NameEN,
	DescriptionDE,
	DescriptionEN,
	XPCost,
	VPCost,
	XPOptional 
}
