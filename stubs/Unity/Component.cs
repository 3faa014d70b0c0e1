// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the component model,
// enabling, coroutines and Invoke, all run by the stand-in's frame loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] private GameObject owner;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public GameObject gameObject {
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform {
			get { return owner != null ? owner.transform : null; }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public override string name {
			get { return owner != null ? owner.name : base.name; }
			set {
				if (owner != null)
					owner.name = value;
				else
					base.name = value;
			}
		}

		public T GetComponent<T> ()
		{
			return owner.GetComponent<T> ();
		}

		public Component GetComponent (Type type)
		{
			return owner.GetComponent (type);
		}

		public T[] GetComponents<T> ()
		{
			return owner.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return owner.GetComponentInChildren<T> ();
		}

		public T GetComponentInChildren<T> (bool includeInactive)
		{
			return owner.GetComponentInChildren<T> (includeInactive);
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return owner.GetComponentsInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			return owner.GetComponentsInChildren<T> (includeInactive);
		}

		public void SendMessage (string methodName)
		{
			owner.SendMessage (methodName);
		}

		public void SendMessage (string methodName, object value)
		{
			owner.SendMessage (methodName, value);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage (methodName, value, options);
		}

	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && gameObject != null && gameObject.activeInHierarchy)
					Engine.CallMessage (this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal void SetEnabledSilently (bool value)
		{
			isEnabled = value;
		}

	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object waitingOn;
		internal float resumeAt;
		internal int resumeFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine> ();
		[NonSerialized] internal readonly List<Engine.PendingInvoke> invokes = new List<Engine.PendingInvoke> ();

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			// A null routine gives null here; Unity throws a NullReferenceException instead.
			if (routine == null)
				return null;
			if (!gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			c.stack.Push (routine);
			coroutines.Add (c);
			Engine.Advance (c);
			return c;
		}

		public void StopCoroutine (Coroutine routine)
		{
			if (routine != null) {
				routine.done = true;
				coroutines.Remove (routine);
			}
		}

		public void StopCoroutine (IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray ())
				if (c.routine == routine)
					StopCoroutine (c);
		}

		public void StopAllCoroutines ()
		{
			foreach (Coroutine c in coroutines.ToArray ())
				StopCoroutine (c);
		}

		public void Invoke (string methodName, float time)
		{
			invokes.Add (new Engine.PendingInvoke { method = methodName, at = Time.time + time, repeat = -1 });
		}

		public void CancelInvoke (string methodName)
		{
			invokes.RemoveAll (i => i.method == methodName);
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}
}
