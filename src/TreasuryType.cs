/// <summary>
/// Lists five treasury product kinds, from VPBonus through VPToXP to NoAd.
/// </summary>
public enum TreasuryType
{
	VPBonus, 
	XPBonus, 
	VPDelete, 
	VPToXP,
    NoAd
}
