using UnityEngine;

/// <summary>
/// The one live instance of a manager. Subclasses declare their own private Awake, so the
/// instance is looked up among the live objects the first time it is asked for (and again once
/// a scene load has destroyed it).
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}
}
