/// <summary>
/// Picks which of three aspects a collecting bonus targets: lifetime, chance or value.
/// </summary>
public enum HPCollectingBonus
{
Lifetime,
Chance,
Value
}
