/*
 * Board tile tagged with a CiviType that can be placed on a cell, parked away from the board,
 * tweened aside and shown as matched. Subclasses override OnDestroyFood to remove themselves.
 */
using UnityEngine;


public class Civilization : Tile {

	public CiviType foodType;
	public GameObject matchedEffect;

	[HideInInspector]  public bool alreadyShowEffect;
	
	public virtual void OnCreate (Location location) {
		this.location = location;
	}
	
	/// <summary>
	/// A one-argument call on a Civilization resolves here with showEffect false, because C#
	/// prefers applicable methods declared in the derived class. With true, the tile starts at
	/// TileManager.positionOut and tweens to its cell.
	/// </summary>
	public void UpdatePosition(Location location, bool showEffect = false) {
		this.location = location;
		if (showEffect) {
			transform.localPosition = TileManager.positionOut;	

			Vector3 pos = Board.GetPosition(location) - offset;
			MoveToPosition(pos);
		} else {
			transform.localPosition = Board.GetPosition(location) - offset;
		}
	}

	public void OnRemoveBoard() {
		SingletonMono<TileManager>.instance.listFoodNotCorrect.Add (this);
		transform.localPosition = new Vector3(2000, 2000, 0);
	}

	public virtual void OnDestroyFood() {

	}

	public void ShowCompleteAnim() {
		alreadyShowEffect = true;

		matchedEffect.SetActive (true);
		// SetActive(true) leaves the effect inactive if a parent is inactive, so the animations
		// only run when it actually shows.
		if (matchedEffect.activeInHierarchy) {
			matchedEffect.GetComponent<Spine.Unity.SkeletonAnimation>().Reset();
			matchedEffect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "match_update", false);
			GetComponent<SpineAnimationManager>().SpineStateMatch();
		}


	}

	public void MoveOUt() {
		// Range(0, 2) returns 0 or 1; 0 becomes -1, so x ends at -10 or 10.
		int rnd = UnityEngine.Random.Range (0, 2);
		if (rnd < 1) rnd = -1;
		Vector3 pos = transform.localPosition;
		pos.x = rnd * 10;
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", true, "time", 0.01f, "easetype", iTween.EaseType.easeOutQuad));
	}

	public void MoveToPosition(Vector3 pos) {
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", true, "time", 0.01f, "easetype", iTween.EaseType.easeInQuad));
	}
}
