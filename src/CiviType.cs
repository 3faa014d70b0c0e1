/// <summary>
/// Civilization kinds run 1 to 6 and None is -1, so default value 0 has no name.
/// </summary>
public enum CiviType 
{
	None = -1,
	Japan = 1,
	Persian = 2,
	Mayan = 3,
	Egyptian = 4,
	Roman = 5,
	China = 6
}
