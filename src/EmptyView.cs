using UnityEngine;

public class EmptyView : View {
	
	/// <summary>
	/// Returns zero durations so switching to this screen is instant, as used while a scene loads.
	/// </summary>
	public override float WalkIn()
	{
		return 0;
	}
	
	// Kick off any animation, and return the duration of the animation.
	public override float WalkOut()
	{
		return 0;
	}
	
	// Called after the view's animation is complete.
	public override void WalkedIn() { }
	
	// Called after the view's animation is complete.
	public override void WalkedOut() { }
	
	public override float WalkInEffect() { return 0f; }
	public override float WalkOutEffect() { return 0f; }
}
