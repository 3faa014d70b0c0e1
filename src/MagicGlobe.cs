/*
 * Places a hint globe on an empty result tile, pointing at a tile exactly Distance steps away in
 * the same row or column whose candy type is unique among that tile's in-board neighbours at that
 * distance. Setup searches shuffled empty tiles through FindValidGlobe, CheckResultTile and
 * CheckStep2, retrying once with a shorter distance. On success it locks the globe's tile and
 * shows the target's icon and distance after a delayed animation. When Play is called, CorrectCo
 * awards mechanic score, runs the completion check and removes the globe.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicGlobe : Support {
	SkeletonAnimation skeletonAnimation;
	public SkeletonAnimation appearAnim;
	public SpriteRenderer tileTypeRenderer;
	public SpriteRenderer distanceRenderer;

	/// <summary>
	/// The tile the globe hints at, Distance steps from the globe's own location; it stays null
	/// while no valid placement is found, and Setup uses that to decide between placing and
	/// destroying the globe.
	/// </summary>
	public ResultTile resultTarget;

	int distance;
	public int Distance {
		get { return distance; }
		set { 
			distance = value;
		}
	}

	/// <summary>
	/// Both hint renderers start hidden; ShowHint enables them after the appear animation.
	/// </summary>
	void Awake () {
		skeletonAnimation = GetComponent<SkeletonAnimation> ();

		tileTypeRenderer.gameObject.SetActive(false);
		distanceRenderer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Started at the end of a successful Setup: waits 0.5 s, plays "fog_boom" once, and reveals
	/// the icon and distance after another second, so the hint appears about 1.5 s after placement.
	/// </summary>
	IEnumerator ShowHint () {
		yield return new WaitForSeconds (0.5f);

		appearAnim.Reset ();
		appearAnim.state.SetAnimation (0, "fog_boom", false);

		yield return new WaitForSeconds (1);

		tileTypeRenderer.gameObject.SetActive(true);
		distanceRenderer.gameObject.SetActive(true);
	}

	/// <summary>
	/// Walks the shuffled tiles and stops at the first unfilled, unlocked one that has a valid
	/// target at Distance. On success location holds the globe's tile and resultTarget the hinted
	/// tile; if no tile qualifies resultTarget ends as null.
	/// </summary>
	void FindValidGlobe (List<ResultTile> list) {
        foreach (ResultTile resultTile in list)
        {
            if (!resultTile.isFillOrLock) {
				if (CheckResultTile(resultTile, ref resultTarget)) {
					
					// CheckResultTile has already written resultTarget through the ref argument,
					// so a type that is already hinted must be cleared back to null before the
					// next tile is tried.
					if (CheckLoopType (resultTarget.civiTypeResult)) {
						location = resultTile.location;
						break;
					}

					resultTarget = null;
				}
			}
        }
	}

	public override void Setup (object param) {
		base.Setup (param);

		// param must be an int; a 3x3 board always uses distance 1 whatever was passed.
		Distance = (int)param;
		if (DataManager.instance.currentBoardSize == 3) {
			Distance = 1;
		}

		List<ResultTile> emptyResultTileList = TileManager.instance.GetResultTileEmpty (false);
		emptyResultTileList = emptyResultTileList.Shuffle();	

		FindValidGlobe (emptyResultTileList);

		// One retry with a shorter distance: a requested distance of 3 is tried as 3 and then 2,
		// never lower.
		if (resultTarget == null && Distance > 1) {
			Distance -= 1;
			FindValidGlobe (emptyResultTileList);
		}

		if (resultTarget) {
			// The globe's own tile is locked and its collider disabled so it cannot be filled
			// while the globe sits there.
			TileManager.instance.GetResultTileByLocation (location).isLock = true;
			TileManager.instance.GetResultTileByLocation (location).GetComponent<BoxCollider2D> ().enabled = false;
			resultTarget.tileReference = this;

			tileTypeRenderer.sprite = TileManager.instance.GetIconSprite (resultTarget.civiTypeResult);
			// The sprite name is built from the final Distance, for example "globe_distance_2"
			// after a retry from 3.
			distanceRenderer.sprite = TileManager.instance.GetNumberSprite ("globe_distance_" + Distance.ToString ());
			location.Log ();

			transform.parent = TileManager.instance.transform;
			transform.localScale = Vector3.one;

			UpdatePosition (location);

			StartCoroutine (ShowHint ());
		}
		else {
			// No tile qualified at either distance, so the globe removes itself without touching
			// the board.
			Debug.LogError ("Not enough space for magic globe, haha");
			OnItemDestroy ();
		}
	}

	bool CheckResultTileForVeryEasyMode (ResultTile targetTile) {
		if ((targetTile.location.x == 0 && targetTile.location.y == 0) ||
			(targetTile.location.x == 0 && targetTile.location.y == 2) ||
			(targetTile.location.x == 2 && targetTile.location.y == 0) ||
			(targetTile.location.x == 2 && targetTile.location.y == 2)) {
			return CheckResultTile (targetTile, ref resultTarget);
		}
		return false;
	}

	/// <summary>
	/// Looks up the tiles exactly Distance away on each of the four sides, skipping any outside the
	/// square board (0 to currentBoardSize - 1). Candidates are tested left, right, up, down, and
	/// the first that passes CheckStep2 is written to resultTileTarget; the ref argument is left
	/// untouched when none pass.
	/// </summary>
	bool CheckResultTile (ResultTile targetTile, ref ResultTile resultTileTarget) {
		ResultTile leftResultTile = null;
		if (targetTile.location.x - Distance >= 0) {
			leftResultTile = TileManager.instance.GetResultTileByLocation (targetTile.location.x - Distance, targetTile.location.y);
		}

		ResultTile rightResultTile = null;
		if (targetTile.location.x + Distance < DataManager.instance.currentBoardSize) {
			rightResultTile = TileManager.instance.GetResultTileByLocation (targetTile.location.x + Distance, targetTile.location.y);
		}

		ResultTile upResultTile = null;
		if (targetTile.location.y - Distance >= 0) {
			upResultTile = TileManager.instance.GetResultTileByLocation (targetTile.location.x, targetTile.location.y - Distance);
		}

		ResultTile downResultTile = null;
		if (targetTile.location.y + Distance < DataManager.instance.currentBoardSize) {
			downResultTile = TileManager.instance.GetResultTileByLocation (targetTile.location.x, targetTile.location.y + Distance);
		}

		List<ResultTile> resultSpace = new List<ResultTile>();
		// Unity's bool conversion drops null references, so resultSpace holds only the in-board
		// neighbours, one to four tiles.
		if (leftResultTile)
			resultSpace.Add (leftResultTile);
		if (rightResultTile)
			resultSpace.Add (rightResultTile);
		if (upResultTile)
			resultSpace.Add (upResultTile);
		if (downResultTile)
			resultSpace.Add (downResultTile);

		if (leftResultTile && CheckStep2 (leftResultTile, resultSpace)) {
			resultTileTarget = leftResultTile;
			return true;
		}

		if (rightResultTile && CheckStep2 (rightResultTile, resultSpace)) {
			resultTileTarget = rightResultTile;
			return true;
		}

		if (upResultTile && CheckStep2 (upResultTile, resultSpace)) {
			resultTileTarget = upResultTile;
			return true;
		}

		if (downResultTile && CheckStep2 (downResultTile, resultSpace)) {
			resultTileTarget = downResultTile;
			return true;
		}

		return false;
	}

	/// <summary>
	/// A target qualifies only if it is free (not filled, locked or referenced) and no other
	/// unreferenced tile in resultSpace shares its candy type. The count includes the target
	/// itself, so exactly 1 means unique: with left and right both of type A, each counts 2 and
	/// both fail.
	/// </summary>
	public bool CheckStep2 (ResultTile target, List<ResultTile> resultSpace) {
		if (target.isFillOrLock || target.tileReference != null)
			return false;

		int sameTypeOnLoop = 0;
		foreach (ResultTile singleTile in resultSpace) {
			if (singleTile.civiTypeResult == target.civiTypeResult &&
				singleTile.tileReference == null) {
				sameTypeOnLoop++;
			}
		}

		if (sameTypeOnLoop == 1 && !target.isFill) {
			return true;
		}

		return false;
	}

	public override void Play () {
		base.Play ();
		StartCoroutine (CorrectCo ());
	}

	/// <summary>
	/// curMove is read before the first wait so the score check uses the move count from when the
	/// globe was played.
	/// </summary>
	public IEnumerator CorrectCo () {
		int curMove = DataManager.instance.mechanicMove;
		yield return new WaitForSeconds (0.5f);

		GameManager.instance.ShowTextEffect (CandyTextEffect.MagicGlobeCleared.ToString (), 0.4f);

		MechanicScore ms = TileManager.instance.CheckScoreForMechanic (curMove);
		if (ms != null) {
			DataManager.instance.UpdateScore (ms.score);
			GameManager.instance.ShowScoreIndicator (ms.score, resultTarget.civiComplete.transform.position, GameConfig.BONUS_SCORE_TEXT_FONT_SIZE);
			if (ms.isEarlyGuess) {
				yield return new WaitForSeconds (1);
				GameManager.instance.ShowTextEffect (ms.textEffect.ToString (), 0.6f);
			}
		}

		yield return new WaitForSeconds (0.1f);

        // The wait grows with the number of completed combos, for example 3 combos take 3 ×
        // DISPLAY_COMBO_SCORE_TIME + 0.2 s before the globe is cleared.
        int wCombo = TileManager.instance.CheckForCompleteRule(resultTarget.location);
        float wTime = wCombo * GameConfig.DISPLAY_COMBO_SCORE_TIME + 0.2f;

        GameManager.instance.CheckComplete();
        yield return new WaitForSeconds(wTime);

        // The target is released only after the combo display, then the globe's tile plays its
        // disappear effect before the globe destroys itself.
        resultTarget.tileReference = null;
		TileManager.instance.GetResultTileByLocation (location).ShowDisappearEffect ();

		yield return new WaitForSeconds (0.1f);

		OnItemDestroy ();
	}

	/// <summary>
	/// Returns false when a Flag-type entry in listSupport already targets a tile of this candy
	/// type, so the same type is not hinted twice.
	/// </summary>
	public bool CheckLoopType (CiviType type) {
		foreach (Support support in TileManager.instance.listSupport) {
			if (support.type == SupportType.Flag && ((MagicGlobe)support).resultTarget.civiTypeResult == type) {
				return false;
			}
		}
		return true;
	}

	void ValidateBoard () {
		int moveCount;

		moveCount = 0;
		List<ResultTile> sameTypeList = TileManager.instance.GetFilledResultTilesByCiviType (resultTarget.civiTypeResult);
		foreach (ResultTile singleResultTile in sameTypeList) {
			if (singleResultTile.isFill) {
				moveCount++;
				singleResultTile.Remove ();
			}
		}

		if (CheckClearRule ()) {
			moveCount++;
		}

		if (moveCount == 0)
			return;

		List<ResultTile> emptyResultTileList = TileManager.instance.GetResultTileEmpty (false);
		emptyResultTileList = emptyResultTileList.Shuffle();				
        foreach (ResultTile resultTile in emptyResultTileList)
        {
			if (location.x == resultTile.location.x ||
				location.y == resultTile.location.y)
				continue;
			
			if (resultTile.isLock == false &&
			    resultTile.tileReference == null &&
			    resultTile.civiTypeResult != resultTarget.civiTypeResult) {
				resultTile.ShowResult ();
				moveCount--;
				if (moveCount == 0) {
					break;
				} 
			}
        }
	}

	bool CheckClearRule () {
		int moveCount = 0;
		ResultTile tempTile = null;

		if (location.x - Distance >= 0) {
			tempTile = TileManager.instance.GetResultTileByLocation (location.x - Distance, location.y);
			if (tempTile.isFill) {
				tempTile.Remove ();
				moveCount++;
			}
		}
		if (moveCount > 0)
			return true;

		if (location.x + Distance < DataManager.instance.currentBoardSize) {
			tempTile = TileManager.instance.GetResultTileByLocation (location.x + Distance, location.y);
			if (tempTile.isFill) {
				tempTile.Remove ();
				moveCount++;
			}
		}
		if (moveCount > 0)
			return true;

		if (location.y - Distance >= 0) {
			tempTile = TileManager.instance.GetResultTileByLocation (location.x, location.y - Distance);
			if (tempTile.isFill) {
				tempTile.Remove ();
				moveCount++;
			}
		}
		if (moveCount > 0)
			return true;

		if (location.y + Distance < DataManager.instance.currentBoardSize) {
			tempTile = TileManager.instance.GetResultTileByLocation (location.x, location.y + Distance);
			if (tempTile.isFill) {
				tempTile.Remove ();
				moveCount++;
			}
		}

		if (moveCount > 0)
			return true;

		return false;
	}

	/// <summary>
	/// Tapping the globe only shows a localized reminder that it must be cleared first.
	/// </summary>
	void OnMouseUp () {
		Debug.LogError ("haha, you click on me, globe globe");
		GameManager.instance.ShowTextMessage (LocalizationManager.StringForKey("You need to clear the globe first."));
	}
}
