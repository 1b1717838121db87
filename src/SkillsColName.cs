/// <summary>
/// Lists eleven skill fields, from SkillType through slow settings to ChanceOfDrop.
/// </summary>
public enum SkillsColName
{
SkillType,
Radius,
Attack,
Defense,
Hitpoints,
AttackTime,
CriticalHitChance,
SlowDuration,
SlowRate,
SlowChance,
ChanceOfDrop
}
