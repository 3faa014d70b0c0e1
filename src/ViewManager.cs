using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the full-screen views. The views are children of this object, which survives scene
/// loads; element i of views is the view for ViewIndex i (null where there is none). Switches run
/// one after another on this object's coroutines, with scaled waits: every caller restores
/// Time.timeScale to 1 before switching away from the paused screen.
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
	private Dictionary<View, Vector3> restingPositions = new Dictionary<View, Vector3> ();
	private Queue<KeyValuePair<ViewIndex, System.Action>> pendingSwitches = new Queue<KeyValuePair<ViewIndex, System.Action>> ();
	private bool switching;

	/// <summary>
	/// Setting it makes that view current at once, with no animation and no Setup or WalkedIn; every
	/// other view is hidden.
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
			foreach (View view in views) {
				if (view != null) {
					view.gameObject.SetActive (view == ViewAt (value));
					view.transform.localPosition = restingPositions [view];
				}
			}
		}
	}

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
		foreach (View view in views) {
			if (view != null) {
				restingPositions [view] = view.transform.localPosition;
				view.gameObject.SetActive (false);
			}
		}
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

	IEnumerator RunSwitches ()
	{
		switching = true;
		try {
			while (pendingSwitches.Count > 0) {
				KeyValuePair<ViewIndex, System.Action> next = pendingSwitches.Dequeue ();
				View from = ViewAt (shownView);
				View to = ViewAt (next.Key);
				if (next.Key != shownView) {
					previousView = shownView;
					shownView = next.Key;
				}
				// A view asked for while it is already shown stays as it is.
				if (from != to) {
					if (from != null) {
						float outTime = from.WalkOut ();
						if (outTime > 0) {
							yield return new WaitForSeconds (outTime);
						}
						from.WalkedOut ();
						StartCoroutine (Deactivate (from, from.WalkOutEffect ()));
					}
					if (to != null) {
						to.gameObject.SetActive (true);
						to.transform.localPosition = restingPositions [to];
						to.Setup (null);
						float inTime = to.WalkIn ();
						if (inTime > 0) {
							yield return new WaitForSeconds (inTime);
						}
						to.WalkedIn ();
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
	/// Hides a view once its walk-out tween is over, unless it has been brought back meanwhile.
	/// </summary>
	IEnumerator Deactivate (View view, float delay)
	{
		if (delay > 0) {
			yield return new WaitForSeconds (delay);
		}
		if (view != ViewAt (shownView)) {
			view.gameObject.SetActive (false);
			view.transform.localPosition = restingPositions [view];
		}
	}
}
