// Stand-in for the Unity engine's GameObject: components, tags, activation (Awake, OnEnable and
// OnDisable as Unity calls them), lookups by name, path and tag, and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component> ();
		[NonSerialized] private bool selfActive = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal string scene;
		[NonSerialized] private Transform cachedTransform;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when a tag that is not
		/// defined in the project's tag list is set.
		/// </summary>
		public string tag { get; set; }

		public int layer { get; set; }

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name) : this (name, typeof(Transform))
		{
		}

		public GameObject (string name, params Type[] components) : this (name, Array.Find (components, t => t == typeof(RectTransform)) ?? typeof(Transform))
		{
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom (t))
					AddComponent (t);
		}

		internal GameObject (string name, Type transformType)
		{
			this.name = name;
			tag = "Untagged";
			cachedTransform = (Transform)Activator.CreateInstance (transformType, true);
			cachedTransform.gameObject = this;
			components.Add (cachedTransform);
			Engine.Register (this);
		}

		public Transform transform {
			get { return cachedTransform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return selfActive; }
		}

		public bool activeInHierarchy {
			get {
				if (destroyed || isAsset)
					return false;
				for (Transform t = cachedTransform; t != null; t = t.parent)
					if (!t.gameObject.selfActive)
						return false;
				return true;
			}
		}

		internal void SetActiveSilently (bool value)
		{
			selfActive = value;
		}

		public void SetActive (bool value)
		{
			if (selfActive == value)
				return;
			bool before = activeInHierarchy;
			selfActive = value;
			bool after = activeInHierarchy;
			if (before != after)
				Engine.ActivationChanged (this, after);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type componentType)
		{
			Component c = Engine.CreateComponent (componentType);
			c.gameObject = this;
			components.Add (c);
			Engine.ComponentAdded (c);
			return c;
		}

		public T GetComponent<T> ()
		{
			return (T)(object)GetComponent (typeof(T));
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType (c) && IsAlive (c))
					return c;
			return null;
		}

		public T[] GetComponents<T> ()
		{
			List<T> list = new List<T> ();
			foreach (Component c in components)
				if (c is T && IsAlive (c))
					list.Add ((T)(object)c);
			return list.ToArray ();
		}

		public T GetComponentInChildren<T> ()
		{
			return GetComponentInChildren<T> (false);
		}

		public T GetComponentInChildren<T> (bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T> (includeInactive);
			return all.Length > 0 ? all [0] : default(T);
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return GetComponentsInChildren<T> (false);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			List<T> list = new List<T> ();
			Collect (this, includeInactive, list);
			return list.ToArray ();
		}

		private static void Collect<T> (GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
				return;
			list.AddRange (go.GetComponents<T> ());
			foreach (Transform child in go.transform.children)
				Collect (child.gameObject, includeInactive, list);
		}

		public void SendMessage (string methodName)
		{
			SendMessage (methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value)
		{
			SendMessage (methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && IsAlive (mb) && Engine.SendMessageTo (mb, methodName, value))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name)
		{
			if (name.Contains ("/")) {
				string path = name.TrimStart ('/');
				string rootName = path.Split ('/') [0];
				string rest = path.Substring (rootName.Length).TrimStart ('/');
				foreach (GameObject go in Engine.LiveObjects ()) {
					if (go.transform.parent != null || go.name != rootName)
						continue;
					Transform found = rest.Length == 0 ? go.transform : go.transform.Find (rest);
					if (found != null && found.gameObject.activeInHierarchy)
						return found.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.LiveObjects ())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			// A tag that is not defined just yields null in this stub, unlike Unity, which throws.
			foreach (GameObject go in Engine.LiveObjects ())
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}

	}
}
