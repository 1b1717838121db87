/// <summary>
/// Names eight game levels; members join their words with underscores.
/// </summary>
public enum GameLevels
{
    The_Escape,
    The_Tribe,
    The_Elders_Journey,
    The_Fortress,
    The_Kraken,
    The_Prophecy,
	The_Waste,
	The_Chase
}
