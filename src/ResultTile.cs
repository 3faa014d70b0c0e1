/*
 * A board cell that expects one civilization type. Clicking it while a type is selected either
 * places a matching piece taken from TileManager.listFoodNotCorrect, or handles a wrong choice.
 * Setup positions the cell and picks its background by group id. ShowResult fills the cell without
 * a click, and Remove sends the placed piece back to that list so it can be taken again. Unless no
 * type was selected, or a tutorial wrong pick returned early, each click ends by clearing the
 * selection and refreshing the control bar.
 */
using UnityEngine;
using GameServices;

public class ResultTile : MonoBehaviour
{
	public Location location;

	public CiviType civiTypeResult;

	public GameObject disappearEffect;

	public int uniqueID;

	public bool isFill;

	public bool isLock;

	public bool isMedusa;

	public Tile tileReference;

	public Civilization civiComplete;

    public bool isFillOrLock
    {
        get { return isFill || isLock; }
    }


	public void Setup(Location location, int uniqueID, CiviType foodType, bool isFill = false)
	{
		this.location = location;
		this.civiTypeResult = foodType;
		this.isFill = isFill;
		this.uniqueID = uniqueID;
		// The name and tag are set here and replace whatever the prefab had.
		name = location.ToString();
		tag = "Grid";

		this.transform.localPosition = Board.GetPosition(location);
		
		this.GetComponent<SpriteRenderer>().sprite = TileManager.instance.GetBackgroundOfUniqueGroup(uniqueID);
	}

	public void ShowDisappearEffect()
	{
		this.disappearEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "APPEAR", false);
	}

	public void ShowResult()
	{
		isFill = true;
		
		// Same transfer as a correct click, but with no sound, move count, score or animation.
		Civilization civi = TileManager.instance.GetFoodFromListNotCorrect(civiTypeResult);
		civi.UpdatePosition(this.location, false);
		TileManager.instance.listFoodNotCorrect.Remove(civi);
		civiComplete = civi;
	}

	public void Remove()
	{
		// Only a filled cell has a piece to return, so on an empty cell Remove does nothing.
		if (isFill)
		{
			civiComplete.MoveOUt ();
			TileManager.instance.listFoodNotCorrect.Add(civiComplete);
			civiComplete = null;
			isFill = false;
		}
	}

	void OnMouseUp()
	{
		// With nothing selected, the click returns before the reset at the end, so the control bar
		// is not refreshed.
		if(TileManager.instance.curCiviTypeChoose == CiviType.None)
			return;

		// Acts only on an unlocked cell during play that is empty, or flagged filled but holding
		// no piece. Any other cell falls straight through to clearing the selection.
		if((isFill == false || civiComplete == null) && GameManager.instance.IsPlaying && !isLock)
		{
			// Every accepted click, right or wrong, counts as a move and updates the ice supports
			// before anything else.
			DataManager.instance.mechanicMove++;
			TileManager.instance.UpdateIceSupports();

			if (TileManager.instance.curCiviTypeChoose == civiTypeResult)
			{
				AudioManager.instance.PlayCorrectSound ();

				// fill and remove civi from other group
				isFill = true;
				
				Civilization civi = TileManager.instance.GetFoodFromListNotCorrect(civiTypeResult);
				civi.UpdatePosition(this.location, false);
				TileManager.instance.listFoodNotCorrect.Remove(civi);
				civiComplete = civi;
	            civiComplete.GetComponent<SpineAnimationManager> ().SpineStateRight ();
	            GameManager.instance.CharacterAnimRight ();

				// A cell linked to a tile hands the follow-up to it: a Support plays, and slot
				// wheels and Tacke first get this cell as their target. An unlinked cell instead
				// checks the complete rule and completion, and it awards 10 points only when the
				// rule check returns 0.
				if(tileReference)
	            {
	                switch (tileReference.typeTile)
	                {
	                    case TileType.Support:
	                        if ((tileReference as Support).type == SupportType.SlotWheel2 || (tileReference as Support).type == SupportType.SlotWheel3 || (tileReference as Support).type == SupportType.Tacke)
	                        {
	                            (tileReference as Support).SetResultTarget(this);
	                        }
	                        (tileReference as Support).Play();
	                        break;
	                }
	            }
	        	else
	            {
	            	int checkResult = TileManager.instance.CheckForCompleteRule(location);
	                GameManager.instance.CheckComplete();
	            	if(checkResult == 0)
		            {
		                DataManager.instance.UpdateScore(10);
		                GameManager.instance.ShowScoreIndicator(10, civi.transform.position, 55);
		            }
	            }

				if (TutorialManager.instance.IsTutorialMode) {
					TutorialManager.instance.HideTutorial();
				}

			}
			else if(TileManager.instance.curCiviTypeChoose != CiviType.None)
			{
				AudioManager.instance.PlayWrongSound ();
				GameManager.instance.CharacterAnimWrong ();
				// In the tutorial mechanic a wrong pick only shows the message and returns, which
				// skips the selection reset and bar refresh below.
				if(DataManager.instance.curMechanic == GameMechanic.Tutorial)
				{
					GameManager.instance.ShowNotCorrectMessage();
					return;
				}
				else
				{
					GameManager.instance.RemoveStar(1);
					// The star count is read after RemoveStar, so the game ends as a loss only
					// when no stars remain at that point.
					if(DataManager.instance.storyLevelStarNum > 0)
					{
						GameManager.instance.ShowNotCorrectMessage();
					}
					else
					{
						GameManager.instance.GameOver(false);
					}
				}
			}
		}
		
		TileManager.instance.curCiviTypeChoose = CiviType.None;
		ControlBarManager.instance.UpdateBarStatus();
	}

    private void UpdateLifeToServer()
    {
        if (ServiceUtils.CheckInternetConnectionWithoutAlert(true) == true)
        {
            var gameService = new GameService();
            StartCoroutine(gameService.UpdateLife(-1));
        }
    }
}
