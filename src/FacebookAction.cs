/// <summary>
/// Two-member action choice: Login is 0 and Confirm is 1.
/// </summary>
public enum FacebookAction
{
	Login, 
	Confirm
}
