/// <summary>
/// Animation states numbered 0 for IDLE through 5 for MATCH.
/// </summary>
public enum SpineAnimState {IDLE, WAITING, CHOOSE, RIGHT, WRONG, MATCH}
