// Stand-in for the Unity engine's player loop: the host (Player, or a test) drives it frame by
// frame. It keeps the live objects of the loaded scene and of DontDestroyOnLoad, calls Awake,
// OnEnable, Start, Update, FixedUpdate, LateUpdate and OnDestroy by name, runs coroutines and
// Invoke, loads scenes from the builders that the host registers, and destroys at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class PendingInvoke
		{
			public string method;
			public float at;
			public float repeat;
		}

		public const string PersistentScene = "DontDestroyOnLoad";

		private static readonly List<GameObject> objects = new List<GameObject> ();
		private static readonly List<Component> pendingAwake = new List<Component> ();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>> ();
		private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action> ();
		private static readonly Dictionary<ValueTuple<Type, string, int>, MethodInfo> methodCache = new Dictionary<ValueTuple<Type, string, int>, MethodInfo> ();
		private static readonly List<Coroutine> endOfFrame = new List<Coroutine> ();
		private static int loadDepth;
		private static string pendingScene;

		/// <summary>The exceptions that scripts threw; the engine logs them and goes on, as Unity does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception> ();

		/// <summary>Called after every frame; the stand-ins of plug-ins hook in here.</summary>
		public static event Action FrameEnded;

		public static string ActiveScene { get; private set; }

		public static int FrameCount { get; private set; }

		/// <summary>Seconds that one frame lasts.</summary>
		public static float FrameTime = 1f / 60f;

		internal static void Register (GameObject go)
		{
			go.scene = ActiveScene;
			objects.Add (go);
		}

		internal static IEnumerable<GameObject> LiveObjects ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && !go.isAsset)
					yield return go;
		}

		internal static Component CreateComponent (Type type)
		{
			BeginLoad ();
			try {
				return (Component)Activator.CreateInstance (type, true);
			} finally {
				EndLoad (false);
			}
		}

		internal static void ComponentAdded (Component c)
		{
			if (loadDepth > 0) {
				pendingAwake.Add (c);
				return;
			}
			if (c.gameObject.activeInHierarchy)
				Awaken (c);
		}

		/// <summary>Objects made between BeginLoad and EndLoad are woken together at EndLoad, once all
		/// their fields are set, as Unity wakes a loaded scene or a new instance.</summary>
		public static void BeginLoad ()
		{
			loadDepth++;
		}

		public static void EndLoad ()
		{
			EndLoad (true);
		}

		private static void EndLoad (bool wake)
		{
			loadDepth--;
			if (loadDepth > 0 || !wake)
				return;
			List<Component> list = new List<Component> (pendingAwake);
			pendingAwake.Clear ();
			foreach (Component c in list)
				if (Object.IsAlive (c) && !c.awoken && c.gameObject.activeInHierarchy)
					Awaken (c);
		}

		/// <summary>Keeps the object as an asset (a prefab): never woken, updated or found.</summary>
		public static void MarkAsset (GameObject go)
		{
			go.isAsset = true;
			go.scene = null;
			foreach (Transform child in go.transform.children)
				MarkAsset (child.gameObject);
		}

		internal static void MarkPersistent (GameObject go)
		{
			go.scene = PersistentScene;
			foreach (Transform child in go.transform.children)
				MarkPersistent (child.gameObject);
		}

		private static void Awaken (Component c)
		{
			if (c.awoken)
				return;
			c.awoken = true;
			CallMessage (c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && Object.IsAlive (c) && c.gameObject.activeInHierarchy)
				CallMessage (c, "OnEnable");
		}

		internal static void ActivationChanged (GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray ()) {
				if (!Object.IsAlive (c))
					continue;
				if (active) {
					if (loadDepth > 0 && !c.awoken)
						pendingAwake.Add (c);
					else if (!c.awoken)
						Awaken (c);
					else if (c is Behaviour && ((Behaviour)c).enabled)
						CallMessage (c, "OnEnable");
				} else if (c.awoken) {
					if (c is Behaviour && ((Behaviour)c).enabled)
						CallMessage (c, "OnDisable");
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
						mb.StopAllCoroutines ();
				}
			}
			foreach (Transform child in go.transform.children.ToArray ())
				if (child.gameObject.activeSelf)
					ActivationChanged (child.gameObject, active);
		}

		internal static MethodInfo FindMethod (Type type, string name, int argCount)
		{
			ValueTuple<Type, string, int> key = ValueTuple.Create (type, name, argCount);
			MethodInfo found;
			lock (methodCache) {
				if (methodCache.TryGetValue (key, out found))
					return found;
			}
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters ().Length == argCount && !m.ContainsGenericParameters) {
						found = m;
						break;
					}
			lock (methodCache)
				methodCache [key] = found;
			return found;
		}

		/// <summary>Calls a message method by name (private ones included); an IEnumerator result runs
		/// as a coroutine. Exceptions are logged, as Unity logs them.</summary>
		internal static bool CallMessage (Component c, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = FindMethod (c.GetType (), name, withArg ? 1 : 0);
			if (m == null && !withArg)
				return false;
			if (m == null) {
				m = FindMethod (c.GetType (), name, 0);
				if (m == null)
					return false;
				withArg = false;
			}
			try {
				object result = m.Invoke (c, withArg ? new object[] { arg } : new object[0]);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && c is MonoBehaviour)
					((MonoBehaviour)c).StartCoroutine (routine);
			} catch (TargetInvocationException e) {
				LogException (e.InnerException);
			}
			return true;
		}

		internal static bool SendMessageTo (MonoBehaviour mb, string name, object value)
		{
			return CallMessage (mb, name, value, value != null);
		}

		public static void LogException (Exception e)
		{
			lock (Exceptions)
				Exceptions.Add (e);
			Debug.LogException (e);
		}

		internal static void QueueDestroy (Object obj, float t)
		{
			destroyQueue.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		internal static void DestroyNow (Object obj)
		{
			if (!Object.IsAlive (obj))
				return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray ())
					DestroyNow (child.gameObject);
				foreach (Component c in go.components.ToArray ())
					if (!(c is Transform))
						DestroyNow (c);
				go.transform.AttachTo (null);
				go.destroyed = true;
				go.transform.destroyed = true;
				objects.Remove (go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null) {
				if (comp is Transform)
					return;
				// Only OnDestroy is called here, unlike Unity, which first calls OnDisable on an
				// enabled behaviour of an active object before OnDestroy.
				if (comp.awoken)
					CallMessage (comp, "OnDestroy");
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null) {
					mb.StopAllCoroutines ();
					mb.invokes.Clear ();
				}
				comp.gameObject.components.Remove (comp);
			}
			obj.destroyed = true;
		}

		/// <summary>Registers what the Unity editor held as the scene of that name.</summary>
		public static void RegisterScene (string name, Action builder)
		{
			sceneBuilders [name] = builder;
		}

		/// <summary>Loads the scene at the end of the current frame, as Unity does.</summary>
		internal static void RequestScene (string name)
		{
			if (!sceneBuilders.ContainsKey (name))
				throw new ArgumentException ("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			pendingScene = name;
		}

		public static event Action<string> SceneLoaded;

		/// <summary>Replaces the objects of the current scene with those of the named scene.</summary>
		public static void LoadSceneNow (string name)
		{
			Action builder;
			if (!sceneBuilders.TryGetValue (name, out builder))
				throw new ArgumentException ("Scene '" + name + "' is not registered.");
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && !go.isAsset && go.scene != PersistentScene && go.transform.parent == null)
					DestroyNow (go);
			ActiveScene = name;
			BeginLoad ();
			try {
				builder ();
			} catch (Exception e) {
				LogException (e);
			} finally {
				EndLoad ();
			}
			if (SceneLoaded != null)
				SceneLoaded (name);
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step ()
		{
			FrameCount++;
			Time.Advance (FrameTime);
			WWW.WaitForPending ();

			RunStarts ();
			// FixedUpdate runs exactly once per Step whatever FrameTime is, unlike Unity, which
			// runs it zero or more times per frame on its own fixed timestep.
			foreach (MonoBehaviour mb in Behaviours ())
				if (mb.enabled && mb.started)
					CallMessage (mb, "FixedUpdate");
			foreach (MonoBehaviour mb in Behaviours ())
				if (mb.enabled && mb.started)
					CallMessage (mb, "Update");
			RunInvokes ();
			foreach (MonoBehaviour mb in Behaviours ())
				foreach (Coroutine c in mb.coroutines.ToArray ())
					if (!c.done && IsReady (c))
						Advance (c);
			foreach (MonoBehaviour mb in Behaviours ())
				if (mb.enabled && mb.started)
					CallMessage (mb, "LateUpdate");
			if (FrameEnded != null)
				FrameEnded ();
			// Nothing is rendered, so end-of-frame coroutines resume right after LateUpdate and
			// the FrameEnded handlers; Unity resumes them after the frame has been rendered.
			foreach (Coroutine c in endOfFrame.ToArray ()) {
				endOfFrame.Remove (c);
				if (!c.done && c.owner.coroutines.Contains (c)) {
					c.waitingOn = null;
					c.resumeFrame = 0;
					Advance (c);
				}
			}
			RunDestroys ();
			if (pendingScene != null) {
				string name = pendingScene;
				pendingScene = null;
				LoadSceneNow (name);
			}
		}

		/// <summary>Runs frames for that many seconds of game time.</summary>
		public static void Run (float seconds)
		{
			int frames = (int)Math.Ceiling (seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++)
				Step ();
		}

		private static List<MonoBehaviour> Behaviours ()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour> ();
			foreach (GameObject go in objects.ToArray ()) {
				if (go.destroyed || go.isAsset || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray ()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.destroyed)
						list.Add (mb);
				}
			}
			return list;
		}

		private static void RunStarts ()
		{
			for (int pass = 0; pass < 10; pass++) {
				bool any = false;
				foreach (MonoBehaviour mb in Behaviours ()) {
					if (mb.started || !mb.enabled || mb.destroyed || !mb.gameObject.activeInHierarchy)
						continue;
					mb.started = true;
					any = true;
					CallMessage (mb, "Start");
				}
				if (!any)
					return;
			}
		}

		private static void RunInvokes ()
		{
			foreach (GameObject go in objects.ToArray ()) {
				if (go.destroyed || go.isAsset)
					continue;
				foreach (Component c in go.components.ToArray ()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed || mb.invokes.Count == 0)
						continue;
					foreach (PendingInvoke pi in mb.invokes.ToArray ()) {
						if (pi.at > Time.time || !mb.invokes.Contains (pi))
							continue;
						if (pi.repeat > 0)
							pi.at += pi.repeat;
						else
							mb.invokes.Remove (pi);
						if (!CallMessage (mb, pi.method))
							Debug.LogError ("Trying to Invoke method: " + mb.GetType ().Name + "." + pi.method + " couldn't be called.");
					}
				}
			}
		}

		private static void RunDestroys ()
		{
			foreach (KeyValuePair<Object, float> pair in destroyQueue.ToArray ()) {
				if (pair.Value > Time.time + 1e-4f)
					continue;
				destroyQueue.Remove (pair);
				DestroyNow (pair.Key);
			}
		}

		private static bool IsReady (Coroutine c)
		{
			object w = c.waitingOn;
			if (c.resumeFrame > FrameCount)
				return false;
			if (w == null)
				return true;
			if (w is WaitForSeconds)
				return Time.time + 1e-5f >= c.resumeAt;
			if (w is WaitForEndOfFrame)
				return false;
			if (w is Coroutine)
				return ((Coroutine)w).done;
			if (w is CustomYieldInstruction)
				return !((CustomYieldInstruction)w).keepWaiting;
			return true;
		}

		/// <summary>Runs the coroutine up to its next yield.</summary>
		internal static void Advance (Coroutine c)
		{
			while (!c.done) {
				if (c.stack.Count == 0) {
					Finish (c);
					return;
				}
				IEnumerator top = c.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					LogException (e);
					Finish (c);
					return;
				}
				if (c.done)
					return;
				if (!more) {
					c.stack.Pop ();
					continue;
				}
				object y = top.Current;
				c.waitingOn = y;
				c.resumeFrame = FrameCount + 1;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) {
					c.stack.Push ((IEnumerator)y);
					c.waitingOn = null;
					continue;
				}
				if (y is WaitForSeconds) {
					c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
					c.resumeFrame = 0;
				} else if (y is WaitForEndOfFrame) {
					endOfFrame.Add (c);
				} else if (y is Coroutine || y is CustomYieldInstruction) {
					c.resumeFrame = 0;
					if (IsReady (c))
						continue;
				}
				return;
			}
		}

		private static void Finish (Coroutine c)
		{
			c.done = true;
			c.owner.coroutines.Remove (c);
		}

		/// <summary>Empties the engine: every object, scene, queue and the clock (for tests).</summary>
		public static void Reset ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && go.transform.parent == null)
					DestroyNow (go);
			objects.Clear ();
			pendingAwake.Clear ();
			destroyQueue.Clear ();
			endOfFrame.Clear ();
			pendingScene = null;
			ActiveScene = null;
			loadDepth = 0;
			FrameCount = 0;
			lock (Exceptions)
				Exceptions.Clear ();
			Time.Reset ();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current {
			get { return null; }
		}

		public bool MoveNext ()
		{
			return keepWaiting;
		}

		public void Reset ()
		{
		}
	}
}
