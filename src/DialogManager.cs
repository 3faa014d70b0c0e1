using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the dialogs, which are children of this object and survive scene loads. Each
/// opening is a fresh copy of the dialog as built, as a prefab instance is, so nothing of an
/// earlier opening (a tutorial's step) stays. A dialog opened while another is open goes on top
/// of it; Hide closes the top one at once, so a caller may Show another dialog right after it.
/// </summary>
public class DialogManager : SingletonMono<DialogManager>
{
	public List<BaseDialog> dialogs;

	private List<BaseDialog> openDialogs = new List<BaseDialog> ();
	private List<BaseDialog> prefabs;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
		foreach (BaseDialog dialog in dialogs) {
			dialog.gameObject.SetActive (false);
		}
		prefabs = new List<BaseDialog> (dialogs);
	}

	/// <summary>
	/// Opens the dialog whose dialogID is index, on top of any open one; its Setup gets the
	/// parameters, so their type must be the one that dialog casts to.
	/// </summary>
	public static void Show (DialogIndex index, DialogParams dialogParams)
	{
		DialogManager manager = instance;
		int i = manager.dialogs.FindIndex (d => d.dialogID == index);
		BaseDialog dialog = manager.dialogs [i];
		if (!manager.openDialogs.Remove (dialog)) {
			dialog = manager.dialogs [i] = Instantiate (manager.prefabs [i]);
			dialog.name = manager.prefabs [i].name;
			dialog.transform.SetParent (manager.transform, false);
		}
		dialog.gameObject.SetActive (true);
		manager.openDialogs.Add (dialog);
		dialog.transform.SetAsLastSibling ();
		dialog.transform.localPosition = manager.prefabs [i].transform.localPosition;
		dialog.Setup (dialogParams);
		dialog.WalkedIn ();
	}

	/// <summary>
	/// Closes the top dialog at once.
	/// </summary>
	public static void Hide ()
	{
		List<BaseDialog> open = instance.openDialogs;
		if (open.Count > 0) {
			instance.Close (open [open.Count - 1]);
		}
	}

	/// <summary>
	/// Closes that dialog, then runs the action (which may open another dialog).
	/// </summary>
	public static void HideAndRun (BaseDialog dialog, System.Action action)
	{
		instance.Close (dialog);
		action ();
	}

	public bool isHaveDialog ()
	{
		return openDialogs.Count > 0;
	}

	/// <summary>
	/// WalkedOut undoes what Setup did (most dialogs resume the game there); the dialog is then
	/// destroyed and its textures unloaded.
	/// </summary>
	void Close (BaseDialog dialog)
	{
		openDialogs.Remove (dialog);
		dialog.WalkedOut ();
		dialog.gameObject.SetActive (false);
		Destroy (dialog.gameObject);
		if (dialog.texturesUnloadWhenDestroy != null) {
			foreach (Texture2D texture in dialog.texturesUnloadWhenDestroy) {
				Resources.UnloadAsset (texture);
			}
			dialog.texturesUnloadWhenDestroy.Clear ();
		}
	}
}
