using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a Facebook login, or asks to confirm syncing with the Facebook account's data; its
/// button, labelled by the action, runs the callback and the close button only closes.
/// </summary>
public class LoginFacebookDialog : BaseDialog
{
	public Text message;
	public Text actionTitle;
	public System.Action callback;

	public override void Setup (DialogParams _dialogParams)
	{
		if (SingletonMono<DataManager>.instance.isInPlayingScene) {
			SingletonMono<GameManager>.instance.gameState = GameState.Pause;
		}
		LoginFacebookDialogParam param = _dialogParams as LoginFacebookDialogParam;
		message.text = param.message;
		actionTitle.text = LocalizationManager.StringForKey (param.facebookAction.ToString ());
		callback = param.callback;
	}

	public void OnOKClick ()
	{
		DialogManager.Hide ();
		callback ();
	}

	public void OnCloseClick ()
	{
		DialogManager.Hide ();
	}

	public override void WalkedIn ()
	{
		transform.FindChild ("NewUIDialog").GetComponent<Canvas> ().worldCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();
	}

	public override void WalkedOut ()
	{
		if (SingletonMono<DataManager>.instance.isInPlayingScene) {
			SingletonMono<GameManager>.instance.gameState = GameState.Playing;
		}
	}
}
