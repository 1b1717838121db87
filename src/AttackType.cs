/// <summary>
/// Distinguishes three attack kinds; Melee is declared first, so it is the default value.
/// </summary>
public enum AttackType
{
	Melee,
	Ranged,
	Flying
}
