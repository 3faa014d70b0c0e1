/// <summary>
/// Game phases: Ready 0, Playing 1, GameOver 2, Pause 3.
/// </summary>
public enum GameState {Ready = 0, Playing, GameOver, Pause}
