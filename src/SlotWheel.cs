/*
 * Runs a slot-wheel helper that picks candy types which can still be placed, links matching empty
 * result tiles to itself, then spins to reveal one icon per slot child. Setup chooses the candies
 * first, because both SetupReferences and RotateSlotWheel index chosenCandyTypes by slot position.
 * Each Play call raises correctCount, unlinks one tile of the current target's type, shows that
 * slot's correct mark, awards any mechanic score and asks GameManager to check completion.
 * SetResultTarget must run before Play, since CorrectCo reads curTarget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlotWheel : Support
{
    public Transform slotCandies;
    public Transform correctMarks;

    public AudioClip slotWheel2Sound;
    public AudioClip slotWheel3Sound;

    /// <summary>
    /// Candy types, stored as ints and cast to CiviType, in shuffled order; entry i is the type
    /// shown on slot child i and on correct mark i, so the list needs at least as many entries as
    /// slotCandies has children.
    /// </summary>
    List<int> chosenCandyTypes;

    SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Number of Play calls so far; once it exceeds the slot child count, CorrectCo only triggers
    /// the completion check.
    /// </summary>
    int correctCount = 0;
    ResultTile curTarget;
    void Awake()
    {
        chosenCandyTypes = new List<int>();
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        ShowIdleState();

        // Registers this wheel's skeleton as the animation manager's active spine animation.
        CharacterAnimManager.instance.spineAnims = skeletonAnimation;
    }

    public IEnumerator RotateSlotWheel()
    {

    	yield return new WaitForSeconds(0.5f);
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0,"SLOT",false);
        if(type == SupportType.SlotWheel2)
        {
            AudioSource.PlayClipAtPoint(slotWheel2Sound,Vector3.zero,AudioManager.instance.soundVolume);
        }else{
            AudioSource.PlayClipAtPoint(slotWheel3Sound,Vector3.zero,AudioManager.instance.soundVolume);
        }

        // Reveals one slot per second, in child order; with three children and a non-SlotWheel2
        // type, the whole spin takes 0.5 + 3 × 1 + 0.7 = 4.2 s before IDLE resumes.
        for(int i=0;i<slotCandies.childCount;i++)
        {
            yield return new WaitForSeconds(1f);
            slotCandies.GetChild(i).GetComponent<SpriteRenderer>().sprite = TileManager.instance.GetIconSprite((CiviType)chosenCandyTypes[i]);
            slotCandies.GetChild(i).gameObject.SetActive(true);
        }
        if(type == SupportType.SlotWheel2)
        {
            yield return new WaitForSeconds(0.4f);
        }else{
            yield return new WaitForSeconds(0.7f);
        }

    	skeletonAnimation.state.SetAnimation(0,"IDLE",true);
    }

    public void ShowIdleState()
    {
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0,"IDLE",true);
    }

    public void ShowHappyAnim()
    {
    	skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0,"HAPPY",false);
        // IDLE is queued to loop after HAPPY with a 1.5 s delay.
        skeletonAnimation.state.AddAnimation(0,"IDLE",true,1.5f);
    }

    public override void Setup(object param)
    {
        // Order matters: SetupReferences and RotateSlotWheel read chosenCandyTypes, so the candies
        // must be chosen first.
        FindValidCandies();
        SetupReferences();
        StartCoroutine(RotateSlotWheel() );
        this.transform.parent = GameManager.instance.transform;
        transform.localScale = Vector3.one*GUIManager.screenScale;
        transform.localPosition = new Vector3(1f,3.5f*GUIManager.screenScale,1f);
    }

    

    void SetupReferences()
    {
        // Links each empty result tile whose result type matches any chosen slot type; the break
        // stops at the first match, so each tile is linked once.
        List<ResultTile> listEmptyResults = TileManager.instance.GetResultTileEmpty();
        foreach (ResultTile tile in listEmptyResults)
        {
            for(int i=0; i<slotCandies.childCount;i++)
            {
                CiviType type = (CiviType)chosenCandyTypes[i];
                if(tile.civiTypeResult == type){
                    tile.tileReference = this;
                    break;
                }
            }
        }
    }

    void ClearReferences(CiviType curType){
        // Unlinks only the first tile of the given type in the list fetched with the true flag;
        // other tiles of that type keep their link.
        List<ResultTile> emptyTiles = TileManager.instance.GetResultTileEmpty(true);
        foreach(ResultTile tile in emptyTiles){
            if(tile.civiTypeResult == curType){
                tile.tileReference = null;
                break;
            }
        }
    }

    /// <summary>
    /// A type stays eligible while fewer of its result tiles are filled than the board size: with
    /// board size 4, 3 filled tiles return true and 4 return false.
    /// </summary>
    private bool CheckIfCanChooseCiviType(CiviType type){
        int filledCount = TileManager.instance.GetFilledResultTilesByCiviType(type).Count;
        return filledCount<DataManager.instance.currentBoardSize;
    }

    /// <summary>
    /// Shuffles the types 1..currentBoardSize and keeps each eligible one, so the list can hold
    /// from zero up to board-size entries, in random order.
    /// </summary>
    private void FindValidCandies()
    {
        List<int> shuffleTypeList = new List<int>();
        for(int i=1;i<=DataManager.instance.currentBoardSize; i++)
        {
            shuffleTypeList.Add(i);
        }
        shuffleTypeList = Util.Shuffle<int>(shuffleTypeList);

        for(int i=0; i<shuffleTypeList.Count; i++)
        {
            CiviType typeResult = (CiviType)shuffleTypeList[i];
            if(CheckIfCanChooseCiviType(typeResult) && !chosenCandyTypes.Contains(shuffleTypeList[i])){
                chosenCandyTypes.Add(shuffleTypeList[i]);
            }
        }
    }

    public override void Play()
    {
        base.Play();
        StartCoroutine(CorrectCo());
    }

    public override void SetResultTarget(ResultTile target){
        curTarget = target;
    }
    public IEnumerator CorrectCo()
    {
        // The counter rises before the check, so with 3 slots the fourth call only checks
        // completion and returns.
        correctCount++;
        if(correctCount>slotCandies.childCount)
        {
            GameManager.instance.CheckComplete();
            yield return null;
            yield break;
        }
        ClearReferences(curTarget.civiTypeResult);
        // The move number is captured before any wait, so the mechanic score is computed for the
        // move that started this call.
        int curMove = DataManager.instance.mechanicMove;
        yield return new WaitForSeconds(0.2f);
        // If no slot matches the target's type, index stays 0 and the first correct mark is shown.
        int index = 0;
        for(int i=0; i<slotCandies.childCount; i++){
            CiviType type = (CiviType)chosenCandyTypes[i];
            if(curTarget.civiTypeResult == type)
            {
                index = i;
                break;
            }
        }
        correctMarks.GetChild(index).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        GameManager.instance.ShowTextEffect(CandyTextEffect.CandyFound.ToString(), 0.4f);

        // A null result means no mechanic score for this move; an early guess also shows its text
        // effect after a further 1 s.
        MechanicScore ms = TileManager.instance.CheckScoreForMechanic(curMove);
        if(ms != null)
        {
            DataManager.instance.UpdateScore(ms.score);
            GameManager.instance.ShowScoreIndicator(ms.score,curTarget.civiComplete.transform.position,GameConfig.BONUS_SCORE_TEXT_FONT_SIZE);

            if(ms.isEarlyGuess)
            {
                yield return new WaitForSeconds(1f);
                GameManager.instance.ShowTextEffect(ms.textEffect.ToString(),0.6f);
            }
        }

        yield return new WaitForSeconds(0.1f);
        // Waits out the combo display: 2 completed rules give 2 × DISPLAY_COMBO_SCORE_TIME + 0.2
        // s.
        int count = TileManager.instance.CheckForCompleteRule(curTarget.location);
        float time = (count * GameConfig.DISPLAY_COMBO_SCORE_TIME) + 0.2f;
        GameManager.instance.CheckComplete();
        yield return new WaitForSeconds(time);
    }
}
