/// <summary>
/// Names text effects; None is 0 and later members count up from 1.
/// </summary>
public enum CandyTextEffect
{
	None = 0,
	ColumnCleared,
	RowCleared,
	ColorCleared,
	DoubleCombo,
	SuperCombo,
	Genius,
	Fantastis,
	Super,
	Nice,
	PortalCleared,
	PetFeed,
	MagicGlobeCleared,
	CandyFound,
	BubbleCleared,
	TreasureFound,
	FreezeCandyReveal,
	WrongBubble
}
