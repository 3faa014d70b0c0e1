/// <summary>
/// Enumerates bonus kinds; None at -1 means no bonus.
/// </summary>
public enum BonusType 
{
	None = -1,
	Milk = 0,
	DoupleItem = 1
}
