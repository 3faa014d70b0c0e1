// Stand-in for the Unity engine's built-in components and assets: Camera, Canvas, renderers,
// audio (state only, no sound), Animator (state only), 2D colliders with point picking
// (Physics2D), the 3D physics types of a leftover Spine file, Sprite, Texture2D and AudioClip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag ("MainCamera");
				return go != null ? go.GetComponent<Camera> () : null;
			}
		}

		// An orthographic camera: the screen's height spans twice orthographicSize world units.
		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			// Camera rotation is ignored and only orthographic mapping is done; Unity also applies
			// the camera's rotation and handles perspective cameras.
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 local = new Vector3 ((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
			return transform.position + local;
		}
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
		public int sortingOrder;
	}

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public bool enabled = true;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool loop;
		public bool ignoreListenerPause;
		[NonSerialized] private bool playing;

		public bool isPlaying {
			get { return playing && !AudioListener.pause; }
		}

		public void Play ()
		{
			playing = true;
		}

		public void Stop ()
		{
			playing = false;
		}

		public void Pause ()
		{
			playing = false;
		}

		/// <summary>
		/// Plays nothing in this stub; Unity spawns a temporary object whose AudioSource plays the
		/// clip.
		/// </summary>
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume)
		{
		}
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }

	}

	public sealed class Animator : Behaviour
	{
		[NonSerialized] private readonly Dictionary<string, int> integers = new Dictionary<string, int> ();

		public string currentState { get; private set; }

		public void Play (string stateName)
		{
			currentState = stateName;
		}

		public void SetInteger (string name, int value)
		{
			integers [name] = value;
		}

	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		internal virtual bool OverlapPoint (Vector2 point)
		{
			return false;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override bool OverlapPoint (Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint (new Vector3 (point.x, point.y, transform.position.z));
			return Math.Abs (local.x - offset.x) <= size.x / 2f && Math.Abs (local.y - offset.y) <= size.y / 2f;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }

		public Transform transform {
			get { return collider != null ? collider.transform : null; }
		}

		public static implicit operator bool (RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		// A zero direction makes a point query: the enabled colliders of active objects under the point.
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction)
		{
			// Any direction is ignored, so every call is a point query at the origin, with hits in
			// object-search order; Unity casts a ray along the direction and sorts hits by
			// distance.
			List<RaycastHit2D> hits = new List<RaycastHit2D> ();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D> ())
				if (c.enabled && c.OverlapPoint (origin))
					hits.Add (new RaycastHit2D { collider = c });
			return hits.ToArray ();
		}

		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction)
		{
			RaycastHit2D[] hits = RaycastAll (origin, direction);
			return hits.Length > 0 ? hits [0] : new RaycastHit2D ();
		}
	}

	public class Collider : Component
	{
	}

	public class Joint : Component
	{
		public Vector3 connectedAnchor;
	}

	public sealed class Rigidbody : Component
	{
		public void MovePosition (Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation (Quaternion rot)
		{
			transform.rotation = rot;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public sealed class AudioClip : Object
	{
	}
}
