/// <summary>
/// Two-member choice: Login is 0 and OK is 1.
/// </summary>
public enum ConfirmAction
{
	Login,
	OK
}
