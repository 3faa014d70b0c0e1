/// <summary>
/// Effect kinds with explicit values 0 to 2, and None at -1.
/// </summary>
public enum EffectType 
{
	None = -1,
	DragFail = 0,
	CompleteFood = 1,
	StarEffect = 2
}
