// Stand-in for the iTween plug-in (global class iTween): each tween is an iTween component added to
// its target, moving, scaling or rotating it over "time" seconds of game time (Time.deltaTime, so
// timeScale 0 stalls it), then calling "oncomplete" by SendMessage and removing itself. Hash keys
// are case-insensitive. A new tween of the same kind replaces a running one on that object, and a
// tween is dropped when its object is disabled.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeOutExpo,
		easeOutBounce
	}

	private enum Kind
	{
		Move,
		Scale,
		Rotate
	}

	[NonSerialized] private Kind kind;
	[NonSerialized] private bool isLocal;
	[NonSerialized] private Vector3[] points;
	[NonSerialized] private float duration;
	[NonSerialized] private float elapsed;
	[NonSerialized] private EaseType ease;
	[NonSerialized] private string onComplete;
	[NonSerialized] private GameObject onCompleteTarget;
	[NonSerialized] private object onCompleteParams;
	[NonSerialized] private bool done;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table [args [i]] = args [i + 1];
		return table;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Move, false);
	}

	public static void MoveFrom (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Move, true);
	}

	public static void ScaleTo (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Scale, false);
	}

	public static void ScaleFrom (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Scale, true);
	}

	public static void RotateTo (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Rotate, false);
	}

	/// <summary>Reads the arguments and adds the tween. A From tween jumps to the given value now and
	/// goes back to where the object was; a "path" is followed point by point.</summary>
	private static void Launch (GameObject target, Hashtable args, Kind kind, bool from)
	{
		Hashtable a = new Hashtable ();
		foreach (DictionaryEntry e in args)
			a [e.Key.ToString ().ToLowerInvariant ()] = e.Value;
		foreach (iTween old in target.GetComponents<iTween> ())
			if (old.kind == kind)
				old.Drop ();

		iTween t = target.AddComponent<iTween> ();
		t.kind = kind;
		t.isLocal = a ["islocal"] is bool && (bool)a ["islocal"];
		t.duration = a.ContainsKey ("time") ? Convert.ToSingle (a ["time"]) : 1f;
		t.ease = a.ContainsKey ("easetype") ? (EaseType)a ["easetype"] : EaseType.easeOutExpo;
		t.onComplete = a ["oncomplete"] as string;
		t.onCompleteTarget = a ["oncompletetarget"] as GameObject;
		t.onCompleteParams = a ["oncompleteparams"];

		Vector3 current = t.Current ();
		Vector3[] path = a ["path"] as Vector3[];
		if (path != null) {
			bool fromCurrent = !(a ["movetopath"] is bool) || (bool)a ["movetopath"];
			t.points = new Vector3[path.Length + (fromCurrent ? 1 : 0)];
			if (fromCurrent)
				t.points [0] = current;
			path.CopyTo (t.points, fromCurrent ? 1 : 0);
			return;
		}
		string key = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "rotation";
		Vector3 given = a [key] is Vector3 ? (Vector3)a [key] : current;
		if (a.ContainsKey ("x"))
			given.x = Convert.ToSingle (a ["x"]);
		if (a.ContainsKey ("y"))
			given.y = Convert.ToSingle (a ["y"]);
		if (a.ContainsKey ("z"))
			given.z = Convert.ToSingle (a ["z"]);
		t.points = from ? new[] { given, current } : new[] { current, given };
		if (from)
			t.Apply (given);
	}

	void Update ()
	{
		if (done)
			return;
		if (points == null) {
			Drop ();
			return;
		}
		elapsed += Time.deltaTime;
		float f = duration > 0f ? Mathf.Clamp01 (elapsed / duration) : 1f;
		if (f < 1f) {
			Apply (Along (Ease (f)));
			return;
		}
		Apply (points [points.Length - 1]);
		Drop ();
		if (onComplete != null)
			(onCompleteTarget != null ? onCompleteTarget : gameObject).SendMessage (onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
	}

	void OnDisable ()
	{
		Drop ();
	}

	private void Drop ()
	{
		done = true;
		Destroy (this);
	}

	private Vector3 Current ()
	{
		if (kind == Kind.Scale)
			return transform.localScale;
		if (kind == Kind.Rotate)
			return isLocal ? transform.localEulerAngles : transform.eulerAngles;
		return isLocal ? transform.localPosition : transform.position;
	}

	private void Apply (Vector3 v)
	{
		if (kind == Kind.Scale)
			transform.localScale = v;
		else if (kind == Kind.Rotate && isLocal)
			transform.localEulerAngles = v;
		else if (kind == Kind.Rotate)
			transform.eulerAngles = v;
		else if (isLocal)
			transform.localPosition = v;
		else
			transform.position = v;
	}

	/// <summary>The point at fraction f of the way, measured along the segments' lengths.</summary>
	private Vector3 Along (float f)
	{
		if (points.Length == 2)
			return Vector3.LerpUnclamped (points [0], points [1], f);
		float total = 0f;
		for (int i = 1; i < points.Length; i++)
			total += Vector3.Distance (points [i - 1], points [i]);
		float left = f * total;
		for (int i = 1; i < points.Length; i++) {
			float len = Vector3.Distance (points [i - 1], points [i]);
			if (left <= len || i == points.Length - 1)
				return Vector3.LerpUnclamped (points [i - 1], points [i], len > 0f ? left / len : 1f);
			left -= len;
		}
		return points [points.Length - 1];
	}

	private float Ease (float t)
	{
		switch (ease) {
		case EaseType.linear:
			return t;
		case EaseType.easeInQuad:
			return t * t;
		case EaseType.easeOutQuad:
			return t * (2f - t);
		case EaseType.easeOutBounce:
			if (t < 1f / 2.75f)
				return 7.5625f * t * t;
			if (t < 2f / 2.75f)
				return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f)
				return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		default:
			return 1f - (float)Math.Pow (2, -10 * t);
		}
	}
}
