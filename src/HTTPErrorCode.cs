/// <summary>
/// HTTP status constants: 200 for OK, 404 for failure, 408 for timeout.
/// </summary>
public static class HTTPErrorCode 
{
	public const int OK = 200;
	public const int FAILED = 404;
	public const int TIME_OUT = 408;
}
