using UnityEngine;

/// <summary>
/// Base of the full-screen views that ViewManager switches between; the same walk-in/walk-out
/// lifecycle as BaseDialog, with ViewParams in place of DialogParams.
/// </summary>
public class View : CachedMonoBehaviour
{
	// Setup the view before display it on the screen.
	public virtual void Setup (ViewParams viewParams)
	{

	}

	// Called after the view's animation is complete; slides the view in from 1000 units above.
	public virtual void WalkedIn ()
	{
		iTween.MoveFrom (gameObject, iTween.Hash ("y", 1000, "x", 0, "islocal", true, "time", WalkInEffect ()));
	}

	// Slides the view up to local y 1000 with a linear ease.
	public virtual void WalkedOut ()
	{
		iTween.MoveTo (gameObject, iTween.Hash ("y", 1000, "x", 0, "islocal", true, "time", WalkOutEffect (), "easetype", iTween.EaseType.linear));
	}

	// Kick off any animation, and return the duration of the animation.
	public virtual float WalkIn ()
	{
		return 0.25f;
	}

	public virtual float WalkOut ()
	{
		return 0.25f;
	}

	/// <summary>
	/// Tween durations; ViewManager destroys a view's copy once its WalkOutEffect has passed.
	/// </summary>
	public virtual float WalkOutEffect ()
	{
		return 0.5f;
	}

	public virtual float WalkInEffect ()
	{
		return 0.5f;
	}
}
