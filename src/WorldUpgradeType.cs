/// <summary>
/// Lists seven world upgrade kinds, including EndlessMode and SecondChance.
/// </summary>
public enum WorldUpgradeType
{
XPBonus, 
XPVPLifetime, 
XPDrop, 
XPVPAutoCollect,
EndlessMode,
HPBase,
SecondChance,
}
