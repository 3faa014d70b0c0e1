/*
 * Stores camera settings for a snapshot; on Start, which also runs in edit mode, it retags its
 * object EditorOnly.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Internal/Snapshot Point")]
[ExecuteInEditMode]
public class UISnapshotPoint : MonoBehaviour
{
	public bool isOrthographic = true;
	public float nearClip = -100f;
	public float farClip = 100f;

	[Range(10, 80)]
	public int fieldOfView = 35;
	public float orthoSize = 30f;

	void Start ()
	{
		if (tag != "EditorOnly")
		{
			tag = "EditorOnly";
		}
	}
}
