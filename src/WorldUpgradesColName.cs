/// <summary>
/// Lists eleven world upgrade fields, ending with the two costs and XPOptional.
/// </summary>
public enum WorldUpgradesColName
{
ShopItemType,
UpgradeType,
ItemRank,
NameDE,
NameEN,
XPBonus,
PointsDruability,
ChanceOfDrop,
XPCost,
VPCost,
XPOptional
}
