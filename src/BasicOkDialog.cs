/*
 * Shows a message with one OK button. In the playing scene the game is paused while the dialog is
 * open and resumed when it walks out. OK hides the dialog first and then runs the optional action.
 */
using UnityEngine;
using UnityEngine.UI;


public class BasicOKDialogParam : DialogParams
{
	public string message;
	public System.Action action;

	public BasicOKDialogParam (string message, System.Action action = null)
	{
		this.message = message;
		this.action = action;
	}
}

public class BasicOKDialog : BaseDialog
{
	public Text message;
	public System.Action action;

	public override void Setup (DialogParams _dialogParams)
	{
		if (SingletonMono<DataManager>.instance.isInPlayingScene) {
			SingletonMono<GameManager>.instance.gameState = GameState.Pause;
		}
		// The as-cast yields null for any other DialogParams type, so Setup needs a
		// BasicOKDialogParam.
		message.text = (_dialogParams as BasicOKDialogParam).message;
		action = (_dialogParams as BasicOKDialogParam).action;

	}
	public void OnButtonOK ()
	{
		DialogManager.Hide ();
		if (action != null) {
			action();
		}
	}

	public override void WalkedIn ()
	{
		// Replaces the base slide-in and only points the child canvas at the UICamera.
		transform.FindChild ("NewUIDialog").GetComponent<Canvas> ().worldCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();
	}

	public override void WalkedOut ()
	{
		if (SingletonMono<DataManager>.instance.isInPlayingScene) {
			SingletonMono<GameManager>.instance.gameState = GameState.Playing;
		}
	}
}
