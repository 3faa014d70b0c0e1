/*
 * Hides GUIManager's in-game UI object when this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainUI : MonoBehaviour
{
	void Start ()
	{
		SingletonMono<GUIManager>.instance.inGameUI.gameObject.SetActive (false);
	}
}
