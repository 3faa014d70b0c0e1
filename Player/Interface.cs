using UnityEngine;

/// <summary>
/// The game's interface as the editor held it: the views under the ViewManager, the dialogs
/// under the DialogManager, the legacy in-level HUD, and the prefabs of rows and items that the
/// views instantiate.
/// </summary>
public static class Interface
{
	public static InGame InGameHud(Transform parent)
	{
		return Make.Ui("InGameUI", parent).Add<InGame>();
	}

	public static void Views(ViewManager manager)
	{
	}

	public static void Dialogs(DialogManager manager)
	{
	}

	public static void Prefabs()
	{
	}
}
