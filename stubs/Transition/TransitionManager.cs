// Stand-in for the scene-transition plug-in behind TransitionManager.Instance.LoadScene: it loads
// the named scene through the engine (at the end of the frame) and runs the callback once the new
// scene's objects have woken. The fade it would show is not modelled.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionManager
{
	public static readonly TransitionManager Instance = new TransitionManager ();

	private string pendingScene;
	private Action pendingCallback;

	private TransitionManager ()
	{
		Engine.SceneLoaded += OnSceneLoaded;
	}

	public void LoadScene (string sceneName, bool showTransition = false, Action callback = null)
	{
		pendingScene = sceneName;
		pendingCallback = callback;
		SceneManager.LoadScene (sceneName);
	}

	private void OnSceneLoaded (string sceneName)
	{
		if (sceneName != pendingScene)
			return;
		Action callback = pendingCallback;
		pendingScene = null;
		pendingCallback = null;
		if (callback == null)
			return;
		try {
			callback ();
		} catch (Exception e) {
			Engine.LogException (e);
		}
	}
}
