/// <summary>
/// Offers a Facebook login, or asks to confirm syncing with the Facebook account's data; its
/// button, labelled by the action, runs the callback and the close button only closes.
/// </summary>
public class LoginFacebookDialog : ConfirmationKDialog
{
	public override void Setup (DialogParams _dialogParams)
	{
		if (SingletonMono<DataManager>.instance.isInPlayingScene) {
			SingletonMono<GameManager>.instance.gameState = GameState.Pause;
		}
		LoginFacebookDialogParam param = _dialogParams as LoginFacebookDialogParam;
		message.text = param.message;
		okButtonText.text = LocalizationManager.StringForKey (param.facebookAction.ToString ());
		callback = param.callback;
	}
}
