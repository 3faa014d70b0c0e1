/*
 * Places a support piece on an empty, unlocked result tile, picks one or two free cells in that
 * row as candy targets, and feeds them in timed coroutines. Setup chooses the spot through
 * CheckIfCanPutTackeAtTile, which also sets leftSide and fills resultTarget and resultTarget1.
 * Play then runs CorrectCo, which animates the attack, scores, and either moves on to
 * resultTarget1 or plays the disappear animation and removes the piece. candyCount, currentTarget
 * and leftSide carry state between these steps, and the column bounds from Awake must exist before
 * Setup runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TackeSupport : Support {

	private Spine.Unity.SkeletonAnimation spineAnim;
	public Spine.Unity.SkeletonAnimation tongueSpineAnim;
	public SpriteRenderer tileTypeRenderer;
	public GameObject candyBubble;
	public GameObject tackeMouth;

	public AudioClip eatingSound;
	public AudioClip showBubbleSound;

	/// <summary>
	/// Cells chosen by CheckIfCanPutTackeAtTile; resultTarget1 is assigned only when more than one
	/// candy is requested.
	/// </summary>
	public ResultTile resultTarget;
	public ResultTile resultTarget1;

	/// <summary>
	/// Candies still to feed, set from Setup's parameter and decremented at the start of each
	/// CorrectCo round.
	/// </summary>
	int candyCount;
	/// <summary>
	/// True when the piece faces right toward targets on its right (positive x scale); false
	/// mirrors it to face left.
	/// </summary>
	bool leftSide = true;
	ResultTile currentTarget;

	/// <summary>
	/// Set in Awake to boardSize - 2 and 2. On a 6-wide board, columns 0–3 may face right, while
	/// columns 4–5 must face left.
	/// </summary>
	int maxLeftX;
	int minRightX;


	public void PlayIdleAnim() {

		spineAnim.Reset();
		spineAnim.state.SetAnimation(0, "IDLE", true);
	}

	/// <summary>
	/// Distance is the column gap to the target and picks the tongue clip: a gap of 3 plays
	/// ATTACK_3, while the body always plays ATTACK_1. The target reacts at 0.5 s, the mouth,
	/// bubble and tongue hide at 1.5 s, and idle resumes at 3.5 s.
	/// </summary>
	public IEnumerator PlayAttackAnimWithDistance(int distance){
		spineAnim.Reset();
		spineAnim.state.SetAnimation(0, "ATTACK_1", false);
		string attackAnim = "ATTACK_" + distance.ToString ();

		tongueSpineAnim.gameObject.SetActive (true);
		tongueSpineAnim.Reset ();
		tongueSpineAnim.state.SetAnimation (0, attackAnim, false);
		AudioSource.PlayClipAtPoint(eatingSound, Vector3.zero, SingletonMono<AudioManager>.instance.soundVolume);
		yield return new WaitForSeconds(0.5f); 

		currentTarget.civiComplete.GetComponent<SpineAnimationManager> ().SpineStateChosen ();

		yield return new WaitForSeconds(1f);

		currentTarget.civiComplete.GetComponent<SpineAnimationManager> ().SpineStateIdle ();
		tackeMouth.SetActive (false);
		HideCandyBubble ();

		tongueSpineAnim.Reset ();
		tongueSpineAnim.gameObject.SetActive (false);

		yield return new WaitForSeconds(2f);
		tackeMouth.SetActive (true);
		spineAnim.Reset ();
		spineAnim.state.SetAnimation(0, "IDLE", true);
	}

	public void ShowCandyBubble() {
		AudioSource.PlayClipAtPoint(showBubbleSound, Vector3.zero, SingletonMono<AudioManager>.instance.soundVolume);
		// Grows from zero, the scale HideCandyBubble leaves, to 0.7 with a bounce.
		iTween.ScaleTo(candyBubble, iTween.Hash("scale", 0.7f * Vector3.one, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
	}

	public void HideCandyBubble() {
		// Hides by scale rather than deactivation, so ShowCandyBubble's tween can grow it back.
		candyBubble.transform.localScale = Vector3.zero;
	}

	void Awake() {
		minRightX = 2;
		// The placement check in Setup reads these bounds, so currentBoardSize must already hold
		// the board width when this object wakes.
		maxLeftX = SingletonMono<DataManager>.instance.currentBoardSize - minRightX;
			
		tongueSpineAnim.gameObject.SetActive (false);

		spineAnim = GetComponent<Spine.Unity.SkeletonAnimation>();
		PlayIdleAnim ();

		HideCandyBubble ();
	}

	/// <summary>
	/// Shifts the piece from the cell position by 0.075 to the right when mirrored or to the left
	/// otherwise, and by 0.625 down; the bubble appears one second later.
	/// </summary>
	public void UpdatePosition(Location location) {
		Vector3 pos = Board.GetPosition(location) - offset;
		if (transform.localScale.x < 0) {
			pos.x += 0.075f;
		} else {
			pos.x -= 0.075f;
		}
		pos.y -= 0.625f;
		transform.localPosition = pos;
		Invoke ("ShowCandyBubble", 1f);
	}

	public override void Setup(object param){
		// Must be set before the search, because CheckIfCanPutTackeAtTile needs more free cells
		// than candies.
		candyCount = (int)param;

		List<ResultTile> listResultTile = SingletonMono<TileManager>.instance.GetResultTileEmpty (false);
		Util.Shuffle<ResultTile>(listResultTile);
		foreach (ResultTile tile in listResultTile) {
			if (!tile.isLock) {
				// On success this also fills resultTarget and resultTarget1 through the ref
				// arguments and sets leftSide.
				if (CheckIfCanPutTackeAtTile (tile, ref resultTarget, ref resultTarget1)) {
					location = tile.location;
					break;
				}
			}
		}

		// When no tile passed the check, the loop leaves resultTarget unassigned and the piece
		// removes itself through OnItemDestroy.
		if (resultTarget) {
			// The cell is locked and its collider disabled so it cannot be used or clicked;
			// setting the target's tileReference marks it as claimed, which later placement checks
			// reject.
			SingletonMono<TileManager>.instance.GetResultTileByLocation (location).isLock = true;
			SingletonMono<TileManager>.instance.GetResultTileByLocation (location).GetComponent<BoxCollider2D> ().enabled = false;
			resultTarget.tileReference = this;
			this.candyBubble.GetComponent<TackeBubble> ().ShowCandyWithType (resultTarget.civiTypeResult);
			currentTarget = resultTarget;
			location.Log ();
			transform.parent = SingletonMono<TileManager>.instance.transform;
			if (leftSide) {
				transform.localScale  = 1.1f * Vector3.one;
			} else {
				transform.localScale = new Vector3 (-1.1f, 1.1f, 1f);
			}
			UpdatePosition (location);
		} else {
			Debug.LogError ("Can't find location to put tacke");
			OnItemDestroy ();
		}
	}

	public override  void Play(){
		base.Play ();
		StartCoroutine(CorrectCo());
	}

	/// <summary>
	/// One feeding round. The move count is captured before any wait, so the mechanic score uses
	/// the move at which feeding began. The attack coroutine is started without waiting and runs
	/// 3.5 s, so it still has 0.5 s left when this resumes after 3 s.
	/// </summary>
	public IEnumerator CorrectCo(bool comboScore = true) {

		candyCount--;
		int curMove = SingletonMono<DataManager>.instance.mechanicMove;

		yield return new WaitForSeconds (0.5f);

		StartCoroutine (PlayAttackAnimWithDistance (Mathf.Abs ((location.x - currentTarget.location.x))));

		yield return new WaitForSeconds (3f);

		// Passing false skips combo scoring and its wait; CheckIfCandyAlreadyFilled does this.
		if (comboScore) {
			// Compute complete rule
			int comboNum = SingletonMono<TileManager>.instance.CheckForCompleteRule(currentTarget.location);
			// About 1.1 s per combo plus 0.2 s. For example, 2 combos give 2.4 s.
			float dtime = comboNum * GameConfig.DISPLAY_COMBO_SCORE_TIME + 0.2f;
			SingletonMono<GameManager>.instance.CheckComplete();
			yield return new WaitForSeconds (dtime);
		}

		SingletonMono<GameManager>.instance.ShowTextEffect (CandyTextEffect.PetFeed.ToString(), 0.4f);

		MechanicScore ms = SingletonMono<TileManager>.instance.CheckScoreForMechanic(curMove);
		if (ms != null) {
			SingletonMono<DataManager>.instance.UpdateScore(ms.score);
			SingletonMono<GameManager>.instance.ShowScoreIndicator(ms.score, currentTarget.civiComplete.transform.position, 55);
		
			if (ms.isEarlyGuess) {
			yield return new WaitForSeconds (1f);
			SingletonMono<GameManager>.instance.ShowTextEffect (ms.textEffect.ToString(), 0.6f);
			}
		}

		yield return new WaitForSeconds (0.3f);
		// Clearing the claim lets placement checks accept this cell again.
		currentTarget.tileReference = null;
		// With an initial count of 2, the first round moves on to resultTarget1, and the second
		// reaches zero and removes the piece.
		if (candyCount == 0) {
			tackeMouth.SetActive (false);
			spineAnim.Reset ();
			spineAnim.state.SetAnimation(0, "DISAPPEAR", false);
			yield return new WaitForSeconds (1.5f);
			OnItemDestroy ();
		} else {
			
			resultTarget1.tileReference = this;

			currentTarget = resultTarget1;

			this.candyBubble.GetComponent<TackeBubble> ().ShowCandyWithType (currentTarget.civiTypeResult);
			ShowCandyBubble ();

			yield return new WaitForSeconds (0.6f);
			// If the new target's cell is already filled, the next round starts at once instead of
			// waiting for another Play.
			CheckIfCandyAlreadyFilled ();
		}


	}


	/// <summary>
	/// Decides whether the tile can host this piece and picks its facing and targets. Another Tacke
	/// in the same row rules it out. One facing right forces this piece to face left at column
	/// minRightX or beyond, and one facing left forces it to face right below maxLeftX.
	/// </summary>
	public bool CheckIfCanPutTackeAtTile(ResultTile tile, ref ResultTile TargetTile, ref ResultTile TargetTile1) {
		Location loc = tile.location;
		List<ResultTile> listTile = new List<ResultTile>();
		if (tile.isFillOrLock || tile.tileReference != null) {
			return false;
		}

		leftSide = true;

		foreach (Support support in SingletonMono<TileManager>.instance.listSupport) {
			if (support.type == SupportType.Tacke) {
				if (support.location.y == loc.y) {
					Debug.LogError ("can't put here, other tacke already occupy this line: " + loc.y);
					return false;
				} else {
					if (support.transform.localScale.x > 0) {
						if (loc.x < minRightX) {
							return false;
						} else {
							leftSide = false;
						}
					} else {
						if (loc.x >= maxLeftX) {
							return false;
						} else {
							leftSide = true;
						}
					}
				}
			}
		}

		if (loc.x < maxLeftX) {
			if (leftSide) {
				// Scans the row to the right: on a 6-wide board with loc.x = 1, i is 5 and j runs
				// 1..4, covering columns 2..5.
				for (int i = (SingletonMono<DataManager>.instance.currentBoardSize - loc.x), j = 1; j < i; j++) {
					ResultTile target = SingletonMono<TileManager>.instance.GetResultTileByLocation (new Location { x = loc.x + j, y = loc.y });
					if (!target.isFillOrLock) {
						if (!target.tileReference) {
							listTile.Add (target);
						}
					}
				}
			} else {
				// Scans leftward over columns loc.x-1 down to 0.
				for (int i = loc.x + 1, j = 1; j < i; j++) {
					ResultTile target = SingletonMono<TileManager>.instance.GetResultTileByLocation (new Location { x = loc.x - j, y = loc.y });
					if (!target.isFillOrLock) {
						if (!target.tileReference) {
							listTile.Add (target);
						}
					}
				}
			}
		} else {
			for (int i = loc.x + 1, j = 1; j < i; j++) {
				ResultTile target = SingletonMono<TileManager>.instance.GetResultTileByLocation (new Location { x = loc.x - j, y = loc.y });
				if (!target.isFillOrLock) {
					if (!target.tileReference) {
						listTile.Add (target);
					}
				}
			}
			// Columns at or beyond maxLeftX always scan left and face left, overriding the facing
			// set by the loop above.
			leftSide = false;

		}
	
		// Strictly more free cells than candies are needed; two candies need at least three free
		// cells in the scanned direction.
		if (listTile.Count <= candyCount) {
			return false;
		}

		int rnd = Random.Range (0, listTile.Count);
		TargetTile = listTile [rnd];  

		// Removing the first pick makes resultTarget1 differ from resultTarget; with one candy,
		// TargetTile1 is left unchanged.
		if (candyCount > 1) {
			listTile.RemoveAt (rnd);
			TargetTile1 = listTile [UnityEngine.Random.Range (0, listTile.Count)];
		}

		return true;
	}

	/// <summary>
	/// Scans the same cells as the placement check, in the current facing, for cells whose result
	/// type matches currentTarget's; the last match's isFill decides. A filled match starts a round
	/// with comboScore false.
	/// </summary>
	public void CheckIfCandyAlreadyFilled(){
		bool isFilled = false;
		if (location.x < maxLeftX && leftSide) {
			for (int i = (SingletonMono<DataManager>.instance.currentBoardSize - location.x), j = 1; j < i; j++) {
				ResultTile target = SingletonMono<TileManager>.instance.GetResultTileByLocation (new Location { x = location.x + j, y = location.y });
				if (target.civiTypeResult == currentTarget.civiTypeResult) {
					isFilled = target.isFill;
				}
			}
		} else {
			for (int i = location.x + 1, j = 1; j < i; j++) {
				ResultTile target = SingletonMono<TileManager>.instance.GetResultTileByLocation (new Location { x = location.x - j, y = location.y });
				if (target.civiTypeResult == currentTarget.civiTypeResult) {
					isFilled = target.isFill;
				}
			}
		}

		if (isFilled) {
			StartCoroutine (CorrectCo(false));
		}
	}

	void ValidateBoard() {
		List<int> sameLine = new List<int>();
		int gridSize = SingletonMono<DataManager>.instance.currentBoardSize;
		int emptyCount = 0;
		bool IsAnyLock = false;

		for (int i = 0; i < gridSize; i++) {
			emptyCount = 0;
			IsAnyLock = false;
			for (int j = 0; j < gridSize; j++) {
				ResultTile target = SingletonMono<TileManager>.instance.GetResultTileByLocation (new Location { x = j, y = i });
				if (target.isLock) {
					IsAnyLock = true;
					break;
				}
				if (!target.isFill) {
					emptyCount++;
				}
			}

			if (!IsAnyLock) {
				if (emptyCount > (candyCount + 1)) {
					sameLine.Clear ();
					break;
				} else if (emptyCount == (candyCount + 1)) {
					sameLine.Add (i);
				}
			}
		}

		if (sameLine.Count > 0) {
			int rnd = Random.Range (0, sameLine.Count);
			for (int i = 0; i < gridSize; i++) {
				ResultTile target = SingletonMono<TileManager>.instance.GetResultTileByLocation (new Location { x = i, y = sameLine [rnd] });
				if (target.isFill) {
					Debug.LogError ("---- Validate board: remove item at loc: " + i + "," + sameLine[rnd]);
					target.Remove ();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Unity calls this when a mouse press is released over this object's collider; it only shows
	/// an explanatory message.
	/// </summary>
	void OnMouseUp() {
		
		
		Debug.LogError ("haha, you click on me, tacke tacke");

		SingletonMono<GameManager>.instance.ShowTextMessage("You need to find Samael’s candy to remove him from the table");
		
	}
}
