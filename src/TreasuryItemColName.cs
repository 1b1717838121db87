/// <summary>
/// Lists nine treasury item fields, ending with four UV entries.
/// </summary>
public enum TreasuryItemColName
{
	ProductID, 
	TreasuryType, 
	VP, 
	XP, 
	Price,
	UVx, 
	UVy, 
	UVw, 
	UVh
}
