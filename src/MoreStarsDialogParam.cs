/// <summary>
/// Parameters for MoreStarsDialog: the message, the "have/needed" star text and an optional
/// callback.
/// </summary>
public class MoreStarsDialogParam : DialogParams
{
	public string message;
	public string starCountText;
	public System.Action action;

	public MoreStarsDialogParam (string message, string starCountText, System.Action action = null)
	{
		this.message = message;
		this.starCountText = starCountText;
		this.action = action;
	}
}
