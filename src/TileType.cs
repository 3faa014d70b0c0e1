/// <summary>
/// Tile categories: Civilization 0, Support 1, Obstacle 2, None -1.
/// </summary>
public enum TileType 
{
	None = -1,
	Civilization = 0,
	Support = 1,
	Obstacle = 2
}
