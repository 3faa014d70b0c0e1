/// <summary>
/// Support kinds with explicit values 0 to 8, and None at -1.
/// </summary>
public enum SupportType 
{
	None = -1,
	Flag = 0,
	Portal = 1,
	SupperPortal = 2,
	Tacke = 3,
	MagicBubble = 4,
	PirateWitch = 5,
	SlotWheel2 = 6,
	SlotWheel3 = 7,
	IceSupport = 8
}
