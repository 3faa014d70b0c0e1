/// <summary>
/// Integer result codes: OK is 0 and FAILED is 1.
/// </summary>
public static class GameErrorCode 
{
	public const int FAILED = 1;
	public const int OK = 0;
}
