/// <summary>
/// Names character animation states, valued 0 to 4 in declaration order.
/// </summary>
public enum CharacterSpineAnimState {
	IDLE, 
	RIGHT, 
	WRONG, 
	HAPPY, 
	SELLECTION
}
