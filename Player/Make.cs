using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short helpers for what the Unity editor held: objects, their children and components.
/// </summary>
public static class Make
{
	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.SetActive(active);
		return go;
	}

	/// <summary>A UI object: its transform is a RectTransform.</summary>
	public static GameObject Ui(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(this GameObject go, Action<T> setup = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (setup != null)
		{
			setup(c);
		}
		return c;
	}

	public static Text Text(Transform parent, string name, string text = "")
	{
		Text t = Ui(name, parent).Add<Text>();
		t.text = text;
		return t;
	}

	public static Image Image(Transform parent, string name)
	{
		return Ui(name, parent).Add<Image>();
	}

	public static Button Button(Transform parent, string name)
	{
		GameObject go = Ui(name, parent);
		Button b = go.Add<Button>();
		b.image = go.Add<Image>();
		return b;
	}

	public static UILabel Label(Transform parent, string name, string text = "")
	{
		UILabel l = Go(name, parent).Add<UILabel>();
		l.text = text;
		return l;
	}

	public static SkeletonAnimation Spine(Transform parent, string name, bool active = true)
	{
		GameObject go = Go(name, parent, active);
		go.Add<MeshRenderer>();
		return go.Add<SkeletonAnimation>();
	}

	/// <summary>A 2D collider that touches reach.</summary>
	public static BoxCollider2D Touchable(GameObject go, float width = 1f, float height = 1f)
	{
		return go.Add<BoxCollider2D>(c => c.size = new Vector2(width, height));
	}

	/// <summary>Registers the object as the prefab that Resources.Load finds at that path.</summary>
	public static GameObject Prefab(string path, GameObject go)
	{
		Resources.Register(path, go);
		return go;
	}
}
