/// <summary>
/// Parameters for ConfirmationKDialog: the message, the OK button's text (empty keeps the
/// prefab's label) and the callback OK runs. The flag is false at every call site and nothing
/// in the code gives it a meaning, so it is not kept.
/// </summary>
public class ConfirmationKDialogParam : DialogParams
{
	public string message;
	public string okButtonText;
	public System.Action callback;

	public ConfirmationKDialogParam (string message, string okButtonText, bool flag, System.Action callback)
	{
		this.message = message;
		this.okButtonText = okButtonText;
		this.callback = callback;
	}
}
