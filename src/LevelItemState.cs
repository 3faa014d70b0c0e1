/// <summary>
/// Level item states: Lock 0, Open 1, Ranked 2, None -1.
/// </summary>
public enum LevelItemState 
{
	None = -1,
	Lock = 0,
	Open = 1,
	Ranked = 2
}
