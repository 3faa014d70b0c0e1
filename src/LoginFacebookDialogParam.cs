/// <summary>
/// Parameters for LoginFacebookDialog: the message, what its button does (Login or Confirm, which
/// also labels it) and the callback that button runs.
/// </summary>
public class LoginFacebookDialogParam : DialogParams
{
	public string message;
	public FacebookAction facebookAction;
	public System.Action callback;

	public LoginFacebookDialogParam (string message, FacebookAction action, System.Action callback)
	{
		this.message = message;
		this.facebookAction = action;
		this.callback = callback;
	}
}
