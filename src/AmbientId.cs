/// <summary>
/// Lists the ambient settings, such as fishing, blacksmith, tavern, sea and town.
/// </summary>
public enum AmbientId
{
	Fishing,
	Blacksmith1,
	Blacksmith2,
	Home,
	Market,
	Sea,
	Ship,
	Tavern,
	TavernFire,
	Town
}
