using UnityEngine;

/// <summary>
/// Springs a UIPanel's local position towards a target a little each frame, moving its
/// clipOffset the opposite way so the clipped view stays over the same content.
/// </summary>
public class SpringPanelCustom : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	private UIPanel panel;

	/// <summary>
	/// Starts (or retargets) the spring on the panel's object.
	/// </summary>
	public static SpringPanelCustom Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanelCustom spring = go.GetComponent<SpringPanelCustom> ();
		if (spring == null) {
			spring = go.AddComponent<SpringPanelCustom> ();
		}
		spring.panel = go.GetComponent<UIPanel> ();
		spring.target = pos;
		spring.strength = strength;
		spring.enabled = true;
		return spring;
	}

	void Update ()
	{
		Vector3 before = transform.localPosition;
		// Closes the fraction 1 - e^(-strength * dt) of the gap each frame; stops within 0.1 units.
		Vector3 after = Vector3.Lerp (before, target, 1f - (float)System.Math.Exp (-strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f) {
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		Vector2 clip = panel.clipOffset;
		clip.x -= after.x - before.x;
		clip.y -= after.y - before.y;
		panel.clipOffset = clip;
	}
}
