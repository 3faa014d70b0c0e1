using System;
using UnityEngine;

/**
 * Tự hủy gameobject sau khi khởi tạo 1 khoảng thời gian
 */
public class AutoDestroy : MonoBehaviour
{
	public float time = 1f;

	// Use this for initialization
	void Start ()
	{
		// Destroy is scheduled once, "time" seconds after Start.
		UnityEngine.Object.Destroy (gameObject, time);
	}
}
