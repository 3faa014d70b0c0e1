/*
 * Copies the public interactable flag onto the attached Button every frame, so Enable and Disable
 * only hold until the next Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchReplayButton : MonoBehaviour
{
	public bool interactable;
	Button _button;

	void Start ()
	{
		_button = GetComponent<Button>();
	}

	void Update ()
	{
		if (interactable)
		{
			Enable();
		}
		else
		{
			Disable();
		}
	}

	public void Enable ()
	{
		SetInteractable(true);
	}

	public void Disable ()
	{
		SetInteractable(false);
	}

	void SetInteractable(bool interactable = true)
	{
		_button.interactable = interactable;
	}

	public void ShowEveryplayModal()
	{
	}
}
