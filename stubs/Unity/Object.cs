// Stand-in for the Unity engine's UnityEngine.Object: names, Unity's "fake null" for destroyed
// objects, Instantiate (a clone of the whole hierarchy with its field values) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] private string objectName = "";
		private static int nextId = 1;
		[NonSerialized] private int instanceId = nextId++;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value ?? ""; }
		}

		/// <summary>
		/// The property only stores the value; in Unity the flags change how the editor shows and
		/// saves the object.
		/// </summary>
		public HideFlags hideFlags { get; set; }

		public override string ToString ()
		{
			// Gives the short type name, as in "Cube (GameObject)", where Unity prints the full
			// name, as in "Cube (UnityEngine.GameObject)".
			return name + " (" + GetType ().Name + ")";
		}

		internal static bool IsAlive (Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		public static bool operator == (Object x, Object y)
		{
			bool xNull = !IsAlive (x);
			bool yNull = !IsAlive (y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals (x, y);
		}

		public static bool operator != (Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool (Object exists)
		{
			return IsAlive (exists);
		}

		public override bool Equals (object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
				return false;
			return this == o;
		}

		public override int GetHashCode ()
		{
			return instanceId;
		}

		public static void Destroy (Object obj)
		{
			Destroy (obj, 0f);
		}

		public static void Destroy (Object obj, float t)
		{
			if (IsAlive (obj))
				Engine.QueueDestroy (obj, t);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			// Unity keeps only root objects across loads and, for an object with a parent, logs a
			// warning and keeps nothing; this stub marks the root of the object's hierarchy
			// instead, so the whole tree survives.
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
				Engine.MarkPersistent (go.transform.root.gameObject);
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return (T)FindObjectOfType (typeof(T));
		}

		public static Object FindObjectOfType (Type type)
		{
			Object[] found = FindObjectsOfType (type);
			return found.Length > 0 ? found [0] : null;
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			Object[] found = FindObjectsOfType (typeof(T));
			T[] result = new T[found.Length];
			Array.Copy (found, result, found.Length);
			return result;
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> result = new List<Object> ();
			foreach (GameObject go in Engine.LiveObjects ()) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType (go))
					result.Add (go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType (c) && IsAlive (c))
						result.Add (c);
			}
			return result.ToArray ();
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)Clone (original, null, null);
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone (original, position, rotation);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Clone (original, position, rotation);
		}

		private static Object Clone (Object original, Vector3? position, Quaternion? rotation)
		{
			if (!IsAlive (original))
				throw new ArgumentException ("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) {
				Object copy = (Object)Activator.CreateInstance (original.GetType (), true);
				CopyFields (original, copy, new Dictionary<Object, Object> ());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject clone;
			Engine.BeginLoad ();
			try {
				clone = CloneHierarchy (source, null, map);
				foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>> (map))
					if (pair.Key is Component)
						CopyFields (pair.Key, pair.Value, map);
				clone.name = source.name + "(Clone)";
				clone.transform.localPosition = position ?? source.transform.position;
				clone.transform.localRotation = rotation ?? source.transform.rotation;
				clone.transform.localScale = source.transform.localScale;
			} finally {
				Engine.EndLoad ();
			}
			if (original is GameObject)
				return clone;
			return map [original];
		}

		private static GameObject CloneHierarchy (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject (source.name, source.transform.GetType ());
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActiveSilently (source.activeSelf);
			map [source] = go;
			map [source.transform] = go.transform;
			if (parent != null)
				go.transform.AttachTo (parent);
			foreach (Component c in source.components) {
				if (c is Transform || !IsAlive (c))
					continue;
				map [c] = go.AddComponent (c.GetType ());
			}
			foreach (Transform child in source.transform.children.ToArray ())
				CloneHierarchy (child.gameObject, go.transform, map);
			return go;
		}

		private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>> ();

		private static List<FieldInfo> SerializedFields (Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue (type, out list))
				return list;
			list = new List<FieldInfo> ();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
						continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttributes (typeof(SerializeField), true).Length == 0)
						continue;
					if (!IsSerializableType (f.FieldType))
						continue;
					list.Add (f);
				}
			}
			fieldCache [type] = list;
			return list;
		}

		private static bool IsSerializableType (Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom (t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank () == 1 && IsSerializableType (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>))
				return IsSerializableType (t.GetGenericArguments () [0]);
			if (typeof(Delegate).IsAssignableFrom (t) || t.IsInterface || t.IsGenericType)
				return false;
			// Any struct counts as serializable here, while Unity needs the Serializable attribute
			// on a user struct, apart from its own types such as Vector3.
			return t.IsValueType || t.IsSerializable;
		}

		internal static void CopyFields (object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields (from.GetType ()))
				f.SetValue (to, CopyValue (f.GetValue (from), map, 0));
		}

		private static object CopyValue (object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType ().IsPrimitive || v.GetType ().IsEnum)
				return v;
			Object o = v as Object;
			if ((object)o != null) {
				Object mapped;
				return map.TryGetValue (o, out mapped) ? mapped : o;
			}
			if (depth > 7)
				return v;
			Type t = v.GetType ();
			if (t.IsArray) {
				Array src = (Array)v;
				Array dst = Array.CreateInstance (t.GetElementType (), src.Length);
				for (int i = 0; i < src.Length; i++)
					dst.SetValue (CopyValue (src.GetValue (i), map, depth + 1), i);
				return dst;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>)) {
				IList dst = (IList)Activator.CreateInstance (t);
				foreach (object item in (IList)v)
					dst.Add (CopyValue (item, map, depth + 1));
				return dst;
			}
			if (t.IsValueType || !IsSerializableType (t))
				return v;
			object copy = Activator.CreateInstance (t, true);
			// Only public fields of a nested serializable object are copied here; Unity's
			// serializer also copies its private fields marked SerializeField, so such fields in
			// the clone keep the values its constructor gives.
			foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public))
				if (!f.IsNotSerialized && !f.IsInitOnly)
					f.SetValue (copy, CopyValue (f.GetValue (v), map, depth + 1));
			return copy;
		}
	}

	/// <summary>
	/// Only three of Unity's flags exist here, with Unity's values for them.
	/// </summary>
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2
	}

	public class UnityException : Exception
	{
		public UnityException ()
		{
		}

		public UnityException (string message) : base (message)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is dropped; Unity keeps it to place the component in the editor's Add
		/// Component menu.
		/// </summary>
		public AddComponentMenu (string menuName)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute (float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

}
