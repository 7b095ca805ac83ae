/// <summary>
/// The six playable types are 0 to 5, so a random int in that range is always one of them.
/// </summary>
public enum TileType
{
	None = -1,
	Coin = 0,
	Chest = 1,
	Magic = 2,
	Health = 3,
	Sword = 4,
	Shield = 5
}
