/*
 * Runs a pet helper that asks for one candy at a time. It picks a random empty result tile as the
 * target, shows that tile's type in a bubble and places a highlight area of random size near it on
 * the board. Tiles of the target's type inside the highlighted rectangle are linked to this helper
 * along with the target. Each Play call lowers candyCount, unlinks those tiles, plays the eating
 * animation, awards mechanic score and combos, then picks a new target while candies remain. The
 * highlight's corner locations are shared between the highlight setup and the unlink step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SweetToothSupport : Support
{

    SkeletonAnimation spineAnim;

    public GameObject candyBubble;
    public GameObject hightLightPrefab;
    public AudioClip eatingSound;
    public AudioClip showBubbleSound;
    

    /// <summary>
    /// The current target tile; it stays linked to this helper until FindCandy or ClearReferences
    /// unlinks it.
    /// </summary>
    public ResultTile resultTarget;
    /// <summary>
    /// Candies still to be eaten; set from Setup's param and lowered on each Play.
    /// </summary>
    int candyCount;
    /// <summary>
    /// Highlight instance for the current target; it is replaced for each new target and destroyed
    /// when eating ends.
    /// </summary>
    GameObject currentHightLight;
    void Awake()
    {
        spineAnim = GetComponent<SkeletonAnimation>();
        PlayIdleAnim();
        HideCandyBubble();
    }
    public override void Setup(object param)
    {
        candyCount = (int)param;

        List<ResultTile> listEmptyResults = TileManager.instance.GetResultTileEmpty();
        Util.Shuffle<ResultTile>(listEmptyResults);
        
        this.transform.parent = GameManager.instance.transform;
        transform.localScale = Vector3.one*GUIManager.screenScale;
        transform.localPosition = new Vector3(0.6f,3.4f*GUIManager.screenScale,1f);

        // firstTime makes the highlight's world position get multiplied by screenScale.
        FindCandy(true);
    }


    public override void SetResultTarget(ResultTile target){
        resultTarget = target;
    }

    public override void Play()
    {
        base.Play();
        StartCoroutine(CorrectCo());
    }

    public IEnumerator CorrectCo(bool comboScore = true)
    {
        // Lowered before eating, so PlayEatingCandyAnim sees 0 on the last candy and plays the
        // finish animation.
        candyCount--;
        int curMove = DataManager.instance.mechanicMove;
        // Unlinks the highlighted area while resultTarget and the corner locations still describe
        // it; FindCandy replaces them later.
        ClearReferences();
        yield return new WaitForSeconds(0.5f);
        // Eating runs in parallel, and its steps take about 2.1 s; the 2 s wait lets most of it
        // play before the text effect.
        StartCoroutine(PlayEatingCandyAnim());
        yield return new WaitForSeconds(2f);
        GameManager.instance.ShowTextEffect(CandyTextEffect.PetFeed.ToString(),0.4f);
        MechanicScore ms = TileManager.instance.CheckScoreForMechanic(curMove);
        if(ms != null)
        {
            DataManager.instance.UpdateScore(ms.score);
            GameManager.instance.ShowScoreIndicator(ms.score,resultTarget.civiComplete.transform.position,GameConfig.BONUS_SCORE_TEXT_FONT_SIZE);
            if(ms.isEarlyGuess)
            {
                yield return new WaitForSeconds(1f);
                GameManager.instance.ShowTextEffect(ms.textEffect.ToString(),0.6f);
            }
        }
        yield return new WaitForSeconds(0.1f);
        // A comboScore of false skips both the combo check and the completion check; Play passes
        // the default, true.
        if(comboScore)
        {
        	 int comboNum = TileManager.instance.CheckForCompleteRule(resultTarget.location);
        	float dtime = (comboNum * GameConfig.DISPLAY_COMBO_SCORE_TIME) + 0.2f;
        	GameManager.instance.CheckComplete();
	        yield return new WaitForSeconds(dtime);
        }
       
        yield return new WaitForSeconds(0.1f);
        // Only asks for another candy while some remain; FindCandy then replaces the target and
        // the highlight.
        if(this.candyCount>0)
        {
            FindCandy();
        }
    }

    public void PlayIdleAnim()
    {
        spineAnim.Reset();
        spineAnim.state.SetAnimation(0, "idle", true);
    }

    public IEnumerator PlayFinishEatingCandyAnim()
    {
        spineAnim.Reset();
        spineAnim.state.SetAnimation(0, "happy", true);
        yield return new WaitForSeconds(4f);
        spineAnim.state.SetAnimation(0, "idle", true);
    }

    public IEnumerator PlayEatingCandyAnim()
    {
        // A copy of the target's candy flies to a fixed world point scaled by screenScale,
        // shrinking over 1.2 s while moving over 0.9 s, and is destroyed after 0.9 s.
        GameObject obj = GameObject.Instantiate(resultTarget.civiComplete.gameObject);
        obj.transform.parent = TileManager.instance.transform;
        obj.transform.localScale = Vector3.one;

       
        

        iTween.ScaleTo(obj, iTween.Hash(
            "scale", Vector3.zero,
            "time", 1.2f,
            "easetype",iTween.EaseType.easeOutQuad
            ));

        obj.transform.position = resultTarget.civiComplete.transform.position;
        iTween.MoveTo(obj, iTween.Hash(
            "position",new Vector3(0.7f,4.85f*GUIManager.screenScale,0f),"islocal",false,
            "time",0.9f,"easeType",iTween.EaseType.easeOutQuad
            ));



        yield return new WaitForSeconds(0.3f);
        spineAnim.state.SetAnimation(0, "eat", false);

        yield return new WaitForSeconds(0.6f);
        Destroy(obj);

        AudioSource.PlayClipAtPoint(eatingSound,Vector3.zero,AudioManager.instance.soundVolume);

        yield return new WaitForSeconds(1.2f);

        HideCandyBubble();

        // After the last candy the highlight is removed and happy loops for 4 s before idle.
        if(candyCount == 0)
        {
            Destroy(currentHightLight);
            spineAnim.state.SetAnimation(0, "happy", true);
            yield return new WaitForSeconds(4f);
        }

        
        spineAnim.state.SetAnimation(0, "idle", true);
    }

    public void ShowCandyBubble()
    {
        AudioSource.PlayClipAtPoint(showBubbleSound,Vector3.zero,AudioManager.instance.soundVolume);
        // The target scale has -1 on x, so the bubble bounces in mirrored horizontally over 0.5 s.
        iTween.ScaleTo(candyBubble, iTween.Hash(
            "scale",new Vector3(-1f,1f,1f),
            "time",0.5f,"easeType",iTween.EaseType.easeOutBounce
            ));
    }

    public void HideCandyBubble()
    {
        candyBubble.transform.localScale = Vector3.zero;
    }

    public void FindCandy(bool firstTime = false)
    {

        // Uses Unity's implicit bool on the component; the old target is unlinked before a new one
        // is chosen.
        if(resultTarget){
            resultTarget.tileReference = null;
            resultTarget = null;
        }

        // Corners reset to -1, so the area loops skip until a new highlight's raycasts set them.
        ResetHilightTrackedLocation();
        resultTarget = RandomResultTarget();
        if(resultTarget)
        {
            resultTarget.tileReference = this;
            candyBubble.GetComponent<TackeBubble>().ShowCandyWithType(resultTarget.civiTypeResult);
            ShowCandyBubble();
            SetupHighlight(firstTime);
        }else{
            Debug.LogError("Can't find any candies for tacke");
            if(currentHightLight != null)
            {
                Destroy(currentHightLight);
                StartCoroutine(PlayFinishEatingCandyAnim());
            }
        }


    }


    /// <summary>
    /// Board locations of the highlight's lower-left and upper-right tiles, found by raycast; an x
    /// of -1 means unset.
    /// </summary>
    Location topRightLoc, bottomLeftLoc;
    void ResetHilightTrackedLocation(){
        topRightLoc = new Location(){ x = -1, y = -1 };
        bottomLeftLoc = new Location(){ x = -1, y = -1 };
    }

    void SetupHilightAreaWithSize(int width,int height, bool firstTime = false)
    {
        // Scale is 2.5 per tile on each axis, times screenScale.
        currentHightLight.transform.localScale = new Vector3(2.5f*width*GUIManager.screenScale,2.5f*height*GUIManager.screenScale,0f);

        int borderSize = DataManager.instance.currentBoardSize;
        if(resultTarget.location.y == (2+3) || resultTarget.location.y == 0 )
        {
            Debug.LogError("what the fuck is that???");
        }
        // Picks the highlight centre's offset from the target, with int Random.Range's exclusive
        // maximum and clamps keeping the centre within size/2..boardSize-size/2; for example,
        // board size 5, width 3 and target x 0 give bounds of 1 and 1, Random.Range(1,1) returns
        // 1, so the offset is +1.
        int offSetX = Random.Range(Mathf.Clamp(resultTarget.location.x-width/2,width/2,borderSize-width/2), Mathf.Clamp(resultTarget.location.x+width/2,width/2,borderSize-width/2)) -  resultTarget.location.x;
        int offSetY = Random.Range(Mathf.Clamp(resultTarget.location.y-height/2,height/2,borderSize-height/2), Mathf.Clamp(resultTarget.location.y+height/2,height/2,borderSize-height/2)) - resultTarget.location.y;
        // Even sizes have no centre tile, so a zero offset becomes ±1 at random: for heights 2 and
        // 4, and for width 2 only.
        if(offSetY == 0)
        {
            if(height == 2 || height == 4)
            offSetY = Random.Range(0,2) == 0 ? -1: 1;
        }
        if( offSetX == 0 && width == 2)
        {
            offSetX = Random.Range(0,2) == 0 ? -1: 1;
        }


        Debug.LogError("targetAttack: " + resultTarget.location.x + " : " + resultTarget.location.y);
        Debug.LogError("offset x: " + offSetX + " - offest Y: " + offSetY);
        // For even sizes the highlight shifts by WHTitle/200 per unit of the opposite offset;
        // height 4 uses only the offset's sign.
        Vector3 offSetWHTitle = Vector3.zero;
        if(height == 2)
        {
            offSetWHTitle.y += SingletonMono<GameManager>.instance.board.WHTitle.y/200 * (-offSetY);
        }else if(height == 4)
        {
            offSetWHTitle.y += SingletonMono<GameManager>.instance.board.WHTitle.y/200 * (-Mathf.Sign(offSetY));
        }

        if(width == 2 || width == 4)
        {
            offSetWHTitle.x += SingletonMono<GameManager>.instance.board.WHTitle.x/200 * (-offSetX);
        }

        // Only firstTime multiplies the world position by screenScale.
        if(firstTime)
        currentHightLight.transform.position = TileManager.instance.transform.TransformPoint( Board.GetPosition(resultTarget.location.x + offSetX,resultTarget.location.y + offSetY)+offSetWHTitle)*GUIManager.screenScale;
        else{
            currentHightLight.transform.position = TileManager.instance.transform.TransformPoint( Board.GetPosition(resultTarget.location.x + offSetX,resultTarget.location.y + offSetY)+offSetWHTitle);
        }
        

    }


    void SetupHighlight(bool firstTime= false){
        if(currentHightLight)
        {
            Destroy(currentHightLight);
        }
        currentHightLight = Instantiate(hightLightPrefab);
        int width = 0, height = 0;
        // Area size comes from board width: 3 gives 3×1 or 2×2, 4 and 5 give 2×3 or 3×2, and 6
        // gives 3×3 or 2×4, each with even odds; other widths leave 0×0.
        switch(Board.GetWidth())
        {
            case 3:
                if (Random.Range(0, 2)==0)
                {
                    width = 3;
                    height = 1;
                }else{
                    width = height = 2;
                }
            break;
            case 4:
            case 5:
                if (Random.Range(0, 2)==0)
                {
                    width = 2;
                    height = 3;
                }else{
                    width = 3;
                    height = 2;
                }
            break;
            case 6:
                if (Random.Range(0, 2)==0)
                {
                    width = 3;
                    height = 3;
                }else{
                    width = 2;
                    height = 4;
                }
            break;
        }
        SetupHilightAreaWithSize(width,height,firstTime);
        // Links every target-type tile inside the area; true means more than one such tile is
        // linked.
        bool isDuplicatedSelectHint = FindDuplicateCandyInSelectedArea(width,height);
        if(isDuplicatedSelectHint)
        {
            Debug.LogError("===========> hehe, SweetTooth find duplicated hint in higlight area");
        }
    }


    public ResultTile RandomResultTarget()
    {
        List<ResultTile> listEmptyResults = TileManager.instance.GetResultTileEmpty();

        listEmptyResults = Util.Shuffle<ResultTile>(listEmptyResults);

        // Returns the first shuffled empty tile only when at least two are empty; with one or none
        // it returns null.
        if(listEmptyResults.Count > 1)
        {
            return listEmptyResults[0];
        }else{
            return null;
        }

    }


    public bool FindDuplicateCandyInSelectedArea(int width, int height)
    {

        // Raycasts with zero direction test points inset by gSize from the corners of a box of 2.5
        // × size × gSize around the highlight, to find its lower-left and upper-right tiles.
        float gSize = 0.5f*GUIManager.screenScale;
        Vector2 totalAreaSize = new Vector2(2.5f*width*gSize,2.5f*height*gSize);
        Vector3 currentHighlightPos = currentHightLight.transform.position;
        Vector2 leftBottomPos =  new Vector3(currentHighlightPos.x - totalAreaSize.x/2 +gSize, currentHighlightPos.y - totalAreaSize.y/2 + gSize);
        RaycastHit2D leftBottomHit = Physics2D.Raycast(leftBottomPos, Vector2.zero);
        if(leftBottomHit)
        {
            Debug.LogError("leftBottomHit ==> " + leftBottomHit.collider.gameObject.name);
            // The hit object must carry a ResultTile; its location becomes the lower-left corner.
            bottomLeftLoc = leftBottomHit.collider.gameObject.GetComponent<ResultTile>().location;
            Vector2 topRightPos = new Vector3(currentHighlightPos.x + totalAreaSize.x/2 -gSize, currentHighlightPos.y + totalAreaSize.y/2 -gSize);
            RaycastHit2D topRightHit = Physics2D.Raycast(topRightPos, Vector2.zero);
            if(topRightHit)
            {
                Debug.LogError("topRightHit ==> " + topRightHit.collider.gameObject.name);
                topRightLoc = topRightHit.collider.gameObject.GetComponent<ResultTile>().location;

                //set up the reference for them
                return SetUpReferenceForDuplicatedItems();
            }


        }

        return false;
    }


    private bool SetUpReferenceForDuplicatedItems(){
        // Both corners must be set; the loops cover the inclusive rectangle, so corners (1,2) and
        // (3,3) scan 3×2 = 6 tiles.
        if(topRightLoc.x >= 0 && bottomLeftLoc.x >= 0)
        {
            int marks = 0;
            CiviType type = resultTarget.civiTypeResult;
            for(int i= bottomLeftLoc.x;i<= topRightLoc.x;i++){
                for(int j= bottomLeftLoc.y;j<= topRightLoc.y;j++){
                    ResultTile tile = TileManager.instance.GetResultTileByLocation(i,j);
                    if(tile.civiTypeResult == type){
                        tile.tileReference = this;
                        marks++;
                    }
                }
            }
            // More than one link means the area holds another tile of the target's type.
            if(marks>1)return true;
        }
        return false;
    }

    /// <summary>
    /// Undoes the links from SetUpReferenceForDuplicatedItems, then unlinks the target itself even
    /// when no area was found.
    /// </summary>
    private void ClearReferences(){
        if(topRightLoc.x >= 0 && bottomLeftLoc.x >= 0)
        {
            CiviType type = resultTarget.civiTypeResult;
            for(int i= bottomLeftLoc.x;i<= topRightLoc.x;i++){
                for(int j= bottomLeftLoc.y;j<= topRightLoc.y;j++){
                    ResultTile tile = TileManager.instance.GetResultTileByLocation(i,j);
                    if(tile.civiTypeResult == type){
                        tile.tileReference = null;
                    }
                }
            }
        }

        resultTarget.tileReference = null;
    }


}
