/// <summary>
/// Groups skills into three categories: survivability, range and damage, in that order.
/// </summary>
public enum SkillType
{
Survivability,
Range,
Damage
}
