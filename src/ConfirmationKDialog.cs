using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message with an OK button that runs the callback and a close button that only closes; serves
/// the Confirmation, RateUsDialog and RemoveAdSuggestionDialog prefabs. Pauses gameplay while open
/// in the playing scene.
/// </summary>
public class ConfirmationKDialog : BaseDialog
{
	public Text message;
	public Text okButtonText;
	public System.Action callback;

	public override void Setup (DialogParams _dialogParams)
	{
		if (SingletonMono<DataManager>.instance.isInPlayingScene) {
			SingletonMono<GameManager>.instance.gameState = GameState.Pause;
		}
		ConfirmationKDialogParam param = _dialogParams as ConfirmationKDialogParam;
		message.text = param.message;
		// An empty text keeps the label the prefab has.
		if (param.okButtonText.Length > 0) {
			okButtonText.text = param.okButtonText;
		}
		callback = param.callback;
	}

	public void OnOKClick ()
	{
		// Hides first, so the callback may switch view or open another dialog.
		DialogManager.Hide ();
		callback ();
	}

	public void OnCloseClick ()
	{
		DialogManager.Hide ();
	}

	public override void WalkedIn ()
	{
		// The canvas has to be bound to the UI camera to render.
		transform.FindChild ("NewUIDialog").GetComponent<Canvas> ().worldCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();
	}

	public override void WalkedOut ()
	{
		if (SingletonMono<DataManager>.instance.isInPlayingScene) {
			SingletonMono<GameManager>.instance.gameState = GameState.Playing;
		}
	}
}
