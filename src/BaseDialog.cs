/*
 * Base for dialogs: Setup receives the dialog's parameters, WalkedIn slides the object in from
 * local (0, 1000) to where it already stands, and WalkedOut slides it back to that point at
 * constant speed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BaseDialog : CachedMonoBehaviour
{
	public DialogIndex dialogID;
	public List<Texture2D> texturesUnloadWhenDestroy;

	public virtual void Setup (DialogParams dialogParams)
	{
	
	}

	public virtual void WalkedIn ()
	{
		// MoveFrom starts at the given local point and ends at the object's current place, taking
		// WalkInEffect seconds.
		iTween.MoveFrom (gameObject, iTween.Hash (new System.Object[] {
			"y", 1000, 
			"x", 0,
			"islocal", true,
			"time", WalkInEffect ()
		}));
	}

	public virtual void WalkedOut ()
	{
		iTween.MoveTo (gameObject, iTween.Hash (new System.Object[] {
			"y", 1000,
			"x", 0,
			"islocal", true,
			"time", WalkOutEffect (),
			"easetype", iTween.EaseType.linear
		}));
	}

	public virtual float WalkIn ()
	{
		return 0.25f;
	}

	public virtual float WalkOut ()
	{
		return 0.25f;
	}

	public virtual float WalkOutEffect ()
	{
		return 0.5f;
	}

	public virtual float WalkInEffect ()
	{
		return 0.5f;
	}
}
