/*
 * Every frame, in the editor too, sets this camera's orthographic size to desiredPhotoshop / (200
 * × aspect), so a wider screen gets a smaller size.
 */
using UnityEngine;

// x: 1136; y 640
[ExecuteInEditMode]
public class CameraPixelPerfect2D : MonoBehaviour
{
	private Camera mainaCamera;
	public float desiredPhotoshop = 640f;
	private float scale;

	void Start()
	{
		mainaCamera = gameObject.GetComponent<Camera>();
	}

	void Update()
	{
		// With the default 640 and aspect 1136/640 = 1.775: 640 / 355 ≈ 1.80.
		scale = desiredPhotoshop / (200*mainaCamera.aspect);
		mainaCamera.orthographicSize = scale;
	}
}
