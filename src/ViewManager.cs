using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the full-screen views. The views are children of this object, which survives scene
/// loads; element i of views is the view for ViewIndex i (null where there is none). Each showing
/// is a fresh copy of the view as built, as a prefab instance is, and the copy it replaces is
/// destroyed once it has walked out. Switches run one after another on this object's coroutines,
/// with scaled waits: every caller restores Time.timeScale to 1 before switching away from the
/// paused screen.
/// </summary>
public class ViewManager : SingletonMono<ViewManager>
{
	/// <summary>
	/// The view shown first and the one to fall back to; LevelPackageView rewrites it.
	/// </summary>
	public static ViewIndex defaultView = ViewIndex.HomeView;

	public List<View> views;

	// Top-left and bottom-right corners of the visible viewport, read by CustomAnchor.
	public Transform viewportTop;
	public Transform viewportBottom;

	private ViewIndex shownView = ViewIndex.None;
	private ViewIndex previousView = ViewIndex.None;
	private List<View> prefabs;
	private Queue<KeyValuePair<ViewIndex, System.Action>> pendingSwitches = new Queue<KeyValuePair<ViewIndex, System.Action>> ();
	private bool switching;
	// Set when the curView setter has replaced the views while a switch waits on a tween.
	private bool overtaken;

	/// <summary>
	/// Setting it makes a fresh copy of that view current at once, with no animation and no Setup or
	/// WalkedIn; every other view is destroyed.
	/// </summary>
	public ViewIndex curView
	{
		get
		{
			return shownView;
		}
		set
		{
			shownView = value;
			overtaken = switching;
			for (int i = 0; i < views.Count; i++) {
				if (views [i] != null && views [i] != prefabs [i]) {
					Destroy (views [i].gameObject);
				}
			}
			Bring (value);
		}
	}

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
		foreach (View view in views) {
			if (view != null) {
				view.gameObject.SetActive (false);
			}
		}
		prefabs = new List<View> (views);
	}

	void Start ()
	{
		SwitchView (defaultView);
	}

	/// <summary>
	/// Takes the current view out and brings the view for index in, then runs callback. A switch
	/// asked for while another runs starts when that one is done.
	/// </summary>
	public static void SwitchView (ViewIndex index, System.Action callback = null)
	{
		ViewManager manager = instance;
		manager.pendingSwitches.Enqueue (new KeyValuePair<ViewIndex, System.Action> (index, callback));
		if (!manager.switching) {
			manager.StartCoroutine (manager.RunSwitches ());
		}
	}

	/// <summary>
	/// Returns to the view shown before the current one, or to defaultView when there is none.
	/// </summary>
	public static void SwitchToPreviousView ()
	{
		ViewIndex previous = instance.previousView;
		SwitchView (previous == ViewIndex.None ? defaultView : previous);
	}

	View ViewAt (ViewIndex index)
	{
		int i = (int)index;
		return i >= 0 && i < views.Count ? views [i] : null;
	}

	/// <summary>
	/// A fresh active copy of the view for index in its place, or null where there is none.
	/// </summary>
	View Bring (ViewIndex index)
	{
		int i = (int)index;
		if (i < 0 || i >= views.Count || prefabs [i] == null) {
			return null;
		}
		View view = views [i] = Instantiate (prefabs [i]);
		view.name = prefabs [i].name;
		view.transform.SetParent (transform, false);
		view.transform.localPosition = prefabs [i].transform.localPosition;
		view.gameObject.SetActive (true);
		return view;
	}

	IEnumerator RunSwitches ()
	{
		switching = true;
		try {
			while (pendingSwitches.Count > 0) {
				KeyValuePair<ViewIndex, System.Action> next = pendingSwitches.Dequeue ();
				View from = ViewAt (shownView);
				overtaken = false;
				// A view asked for while it is already shown stays as it is.
				if (next.Key != shownView) {
					previousView = shownView;
					shownView = next.Key;
					if (from != null) {
						float outTime = from.WalkOut ();
						if (outTime > 0) {
							yield return new WaitForSeconds (outTime);
						}
						if (!overtaken) {
							from.WalkedOut ();
							StartCoroutine (DestroyAfter (from, from.WalkOutEffect ()));
						}
					}
					// A switch that the setter overtook leaves the setter's copy as the one shown.
					View to = overtaken ? null : Bring (next.Key);
					if (to != null) {
						to.Setup (null);
						float inTime = to.WalkIn ();
						if (inTime > 0) {
							yield return new WaitForSeconds (inTime);
						}
						if (!overtaken) {
							to.WalkedIn ();
						}
					}
				}
				if (next.Value != null) {
					next.Value ();
				}
			}
		} finally {
			switching = false;
		}
	}

	/// <summary>
	/// Destroys a view's copy once its walk-out tween is over.
	/// </summary>
	IEnumerator DestroyAfter (View view, float delay)
	{
		if (delay > 0) {
			yield return new WaitForSeconds (delay);
		}
		Destroy (view.gameObject);
	}
}
