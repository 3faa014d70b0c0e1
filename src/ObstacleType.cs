/// <summary>
/// Obstacle kinds with explicit values 0 to 3, and None at -1.
/// </summary>
public enum ObstacleType{
	None = -1,
	OldWitch = 0, 
	OldWomanWitch = 1,
	Catapult = 2, 
	Medusa = 3
}
