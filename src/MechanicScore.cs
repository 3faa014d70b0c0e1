/// <summary>
/// Groups a score, its early-guess flag and text effect.
/// </summary>
public class MechanicScore
{
    public int score { get; set; }
    public bool isEarlyGuess { get; set; }
    public CandyTextEffect textEffect { get; set; }
}
