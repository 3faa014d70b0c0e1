/// <summary>
/// Result codes of the board-config service; Client compares (int)SUCCESS with the validated
/// ErrorCode, which is 0 on success.
/// </summary>
public enum ResponseCode
{
	SUCCESS = 0
}
