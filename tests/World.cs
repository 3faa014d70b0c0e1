using UnityEngine;

/// <summary>
/// A fresh engine stand-in with PlayerPrefs in memory, and objects put into it as a scene would.
/// </summary>
public static class World
{
	public static void Fresh()
	{
		Engine.Reset();
		PlayerPrefs.Folder = null;
	}

	public static T Add<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}
}
