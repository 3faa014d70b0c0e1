/*
 * Hides a treasure under a random empty result tile and shows a bubble of up to six candy icons
 * taken from a connected patch of tiles around it, with the treasure marked in its slot. Setup
 * picks the tile, FindTreasureHint grows the patch by randomized backtracking until it holds
 * hintNumber tiles fitting a 3-column by 2-row window, and ArrangeHintBubble maps those tiles onto
 * the bubble's sprite slots. Awake registers the character's spine animation with
 * CharacterAnimManager. When Play is called, CorrectCo runs the treasure effect, mechanic score
 * and completion check, then hides the bubble.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PirateWitch : Support
{
    #region  data member
    /// <summary>
    /// The tile hiding the treasure; its tileReference points back to this object.
    /// </summary>
    public ResultTile resultTarget;
    public Transform hintBubble;
    public GameObject treasureObject;
    public AudioClip showBubbleSound;
    public AudioClip treauseFoundSound;


    /// <summary>
    /// Tiles chosen for the hint patch, in the order FindTreasureHint added them; the treasure tile
    /// is always first.
    /// </summary>
    List<ResultTile> hintRefs;
    /// <summary>
    /// One renderer per child of hintBubble; ArrangeHintBubble uses slots 0 to 2 for one row and 3
    /// to 5 for the other, so the bubble needs at least six children.
    /// </summary>
    List<SpriteRenderer> hintSprites;
    Sprite treasureSprite;

    /// <summary>
    /// Number of tiles in the hint patch, taken from Setup's param.
    /// </summary>
    int hintNumber;

    SkeletonAnimation skeletonAnimation;

    GameObject treasureEffectPrefab;
    #endregion

    #region  unity method
    /// <summary>
    /// The bubble starts at zero scale with every slot sprite cleared, so slots no hint claims stay
    /// blank after ArrangeHintBubble.
    /// </summary>
    void Awake()
    {
        treasureObject.SetActive(false);
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        CharacterAnimManager.instance.spineAnims = skeletonAnimation;
        ShowIdleState();
        treasureSprite = Resources.Load<Sprite>("NewTexture/treasure");
        treasureEffectPrefab = Resources.Load<GameObject>("Prefabs/Support/treasureEffect");

        hintRefs = new List<ResultTile>();
        hintSprites = new List<SpriteRenderer>();
        for (int i = 0; i < hintBubble.childCount; i++)
        {
            SpriteRenderer sprite = hintBubble.GetChild(i).GetComponent<SpriteRenderer>();
            sprite.sprite = null;
            hintSprites.Add(sprite);
        }
        hintBubble.localScale = Vector3.zero;
    }
    #endregion

    #region  private method

    public void ShowIdleState()
    {
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0, "IDLE", true);
    }
    /// <summary>
    /// Plays RIGHT once and queues IDLE, looping, after a 2.2 s delay to return the character to
    /// its idle state.
    /// </summary>
    public void ShowRightState()
    {
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0, "RIGHT", false);
        skeletonAnimation.state.AddAnimation(0, "IDLE", true, 2.2f);
    }
    public void ShowHintBubble()
    {
        AudioSource.PlayClipAtPoint(showBubbleSound, Vector3.zero, AudioManager.instance.soundVolume);
        // The negative x scale mirrors the bubble horizontally while it grows with a bounce over
        // 0.5 s.
        iTween.ScaleTo(hintBubble.gameObject, iTween.Hash("scale", new Vector3(-0.7f, 0.7f, 1), "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
    }
    public void HideHintBubble()
    {
        iTween.ScaleTo(hintBubble.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
    }
    /// <summary>
    /// Spawns the effect at the found tile and moves it in 0.5 s to a fixed point scaled by
    /// GUIManager.screenScale; the object is destroyed at 0.6 s, just after the move ends, and the
    /// move's oncomplete targets ShowTreasureCompleted on this object.
    /// </summary>
    void showTreasureEffect(Vector3 pos)
    {
        AudioSource.PlayClipAtPoint(treauseFoundSound, Vector3.zero, AudioManager.instance.soundVolume);
        GameObject effect = Instantiate(treasureEffectPrefab, pos, Quaternion.identity);
        Vector3 treasurePosition = new Vector3(1.5f, 3.7f * GUIManager.screenScale, pos.z);
        iTween.MoveTo(effect, iTween.Hash("position", treasurePosition, "time", 0.5f, "easeType", iTween.EaseType.linear, "oncomplete", "ShowTreasureCompleted", "oncompletetarget", gameObject));
        Destroy(effect, 0.6f);
    }

    IEnumerator ShowTreasureCompleted()
    {
        treasureObject.SetActive(true);
        yield return new WaitForSeconds(2);
        treasureObject.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Lays the hint tiles out in the bubble's 3 x 2 grid. Slots 0 to 2 get columns minX to minX +
    /// 2 on row maxY, slots 3 to 5 the same columns on row minY; each hint then takes the slot
    /// whose location matches its own. Example: hints (2,1), (3,1), (3,2) give minX 2, minY 1, maxY
    /// 2, so (3,2) lands in slot 1 and (2,1) in slot 3.
    /// </summary>
    public void ArrangeHintBubble()
    {
        // Reading cachedHints[0] and indexing up to hintNumber requires FindTreasureHint to have
        // filled hintRefs with exactly hintNumber tiles.
        List<ResultTile> cachedHints = hintRefs.OrderBy(t => t.location.x).ToList();

        int minX = cachedHints[0].location.x;
        int maxX = cachedHints[0].location.x;
        int maxY = cachedHints[0].location.y;
        int minY = cachedHints[0].location.y;

        for (int i = 1; i < hintNumber; i++)
        {
            if (cachedHints[i].location.x > maxX)
                maxX = cachedHints[i].location.x;

            if (cachedHints[i].location.x < minX)
                minX = cachedHints[i].location.x;

            if (cachedHints[i].location.y > maxY)
                maxY = cachedHints[i].location.y;

            if (cachedHints[i].location.y < minY)
                minY = cachedHints[i].location.y;
        }

        int xPos = minX + 3;
        int up = 0;
        int down = 3;
        // When all hints share one row, minY equals maxY and both slot rows get the same
        // locations; the break in the matching loop below then fills the first match, in slots 0
        // to 2.
        for (int i = minX; i < xPos; i++)
        {
            hintSprites[up].gameObject.GetComponent<Tile>().location = new Location()
            {
                x = i,
                y = maxY
            };

            hintSprites[down].gameObject.GetComponent<Tile>().location = new Location()
            {
                x = i,
                y = minY
            };

            up++;
            down++;
        }

        // up is reused here to count placed hints, so the outer loop stops once every hint has a
        // slot; the treasure tile gets treasureSprite instead of its candy icon.
        up = 0;
        foreach (ResultTile hint in cachedHints)
        {
            foreach (SpriteRenderer spriteRenderer in hintSprites)
            {
                if (hint.location.Equal(location) && spriteRenderer.gameObject.GetComponent<Tile>().location.Equal(location))
                {
                    spriteRenderer.sprite = treasureSprite;
                    up++;
                    break;
                }
                else if (spriteRenderer.gameObject.GetComponent<Tile>().location.Equal(hint.location))
                {
                    spriteRenderer.sprite = TileManager.instance.GetIconSprite(hint.civiTypeResult);
                    up++;
                    break;
                }
            }

            if (up == hintNumber)
                break;
        }

        // The bubble pops in one second after the layout is done.
        Invoke("ShowHintBubble", 1.0f);
    }
    #endregion

    #region  public method
    /// <summary>
    /// hintNumber must be set before GenerateTreasueHint, since the search stops when the patch
    /// reaches that size.
    /// </summary>
    public override void Setup(object param)
    {
        hintNumber = (int)param;
        List<ResultTile> emptyResultTileList = TileManager.instance.GetResultTileEmpty(false);
        emptyResultTileList.Shuffle();

        // The first empty tile becomes the treasure and is also where the hint search starts, so
        // the treasure is always part of the patch.
        emptyResultTileList[0].tileReference = this;
        resultTarget = emptyResultTileList[0];
        GenerateTreasueHint(resultTarget.location);

        ArrangeHintBubble();

        // The witch is parented under GameManager at a fixed local position scaled by
        // GUIManager.screenScale, not placed on a board tile.
        transform.parent = GameManager.instance.transform;
        transform.localScale = Vector3.one * GUIManager.screenScale;
        transform.localPosition = new Vector3(0.8f, 3.45f * GUIManager.screenScale, 1);
    }


    public override void Play()
    {
        base.Play();
        StartCoroutine(CorrectCo());
    }
    public IEnumerator CorrectCo()
    {
        // curMove is captured before the first wait so the score check uses the move from when the
        // treasure was played.
        int curMove = DataManager.instance.mechanicMove;
        yield return new WaitForSeconds(0.3f);

        showTreasureEffect(resultTarget.civiComplete.transform.position);
        GameManager.instance.CharacterAnimRight();
        GameManager.instance.ShowTextEffect(CandyTextEffect.TreasureFound.ToString(), 0.4f);

        MechanicScore ms = TileManager.instance.CheckScoreForMechanic(curMove);
        if (ms != null)
        {
            DataManager.instance.UpdateScore(ms.score);
            GameManager.instance.ShowScoreIndicator(ms.score, resultTarget.civiComplete.transform.position, GameConfig.BONUS_SCORE_TEXT_FONT_SIZE);

            if (ms.isEarlyGuess)
            {
                yield return new WaitForSeconds(1);
                GameManager.instance.ShowTextEffect(ms.textEffect.ToString(), 0.6f);
            }
        }

        yield return new WaitForSeconds(0.1f);

        // Combo checks start from location, which GenerateTreasueHint set to the treasure tile;
        // the wait is combos × DISPLAY_COMBO_SCORE_TIME + 0.2 s.
        int wCombo = TileManager.instance.CheckForCompleteRule(location);
        float wTime = wCombo * GameConfig.DISPLAY_COMBO_SCORE_TIME + 0.2f;

        GameManager.instance.CheckComplete();
        yield return new WaitForSeconds(wTime);

        HideHintBubble();
    }

    /// <summary>
    /// Records the treasure location, then builds hintRefs outward from it.
    /// </summary>
    public void GenerateTreasueHint(Location loc)
    {
        location = loc;
        FindTreasureHint(loc);
    }

    /// <summary>
    /// Recursive backtracking: a location is rejected if already chosen, if it would stretch the
    /// patch past 3 columns or 2 rows, or if it is off the board; otherwise it is added, and the
    /// call returns true once hintRefs holds hintNumber tiles. Else the four orthogonal neighbours
    /// are tried in one of four random orders, and if none completes the patch this tile is removed
    /// and false returned, so a failed branch leaves hintRefs as it found it.
    /// </summary>
    bool FindTreasureHint(Location loc)
    {
        foreach (ResultTile currentHint in hintRefs)
        {
            if (currentHint.location.Equal(loc))
                return false;
        }

        foreach (ResultTile currentHint in hintRefs)
        {
            // The span is checked against every chosen tile: x may differ by at most 2 and y by at
            // most 1, so the patch fits the 3 x 2 slots. Example: with (2,1) chosen, (5,1) differs
            // in x by 3 and is rejected.
            if (Mathf.Abs(loc.x - currentHint.location.x) > 2 || Mathf.Abs(loc.y - currentHint.location.y) > 1)
                return false;
        }

        if (loc.x < 0 || loc.x >= DataManager.instance.currentBoardSize || loc.y < 0 || loc.y >= DataManager.instance.currentBoardSize)
            return false;

        ResultTile tempTile = TileManager.instance.GetResultTileByLocation(loc);
        hintRefs.Add(tempTile);

        // Every tile added is orthogonally adjacent to the tile of the calling step, so the
        // finished patch is connected.
        if (hintRefs.Count == hintNumber)
        {
            foreach (ResultTile hint in hintRefs)
            {
                Debug.LogError("FindTreasureHint ---> " + hint.location.x + "," + hint.location.y);
            }

            return true;
        }

        // Range(0, 4) returns 0 to 3, selecting one of the four neighbour orders below.
        int rdInt = UnityEngine.Random.Range(0, 4);

        switch (rdInt)
        {
            case 0:
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x + 1,
                    y = loc.y
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x,
                    y = loc.y + 1
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x - 1,
                    y = loc.y
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x,
                    y = loc.y - 1
                }))
                {
                    // Each failed recursive call has already removed its own entry, so the last
                    // element here is this call's tile.
                    hintRefs.RemoveAt(hintRefs.Count - 1);
                    return false;
                }
                break;
            case 1:
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x - 1,
                    y = loc.y
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x,
                    y = loc.y - 1
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x + 1,
                    y = loc.y
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x,
                    y = loc.y + 1
                }))
                {
                    hintRefs.RemoveAt(hintRefs.Count - 1);
                    return false;
                }
                break;
            case 2:
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x,
                    y = loc.y - 1
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x + 1,
                    y = loc.y
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x,
                    y = loc.y + 1
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x - 1,
                    y = loc.y
                }))
                {
                    hintRefs.RemoveAt(hintRefs.Count - 1);
                    return false;
                }
                break;
            case 3:
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x,
                    y = loc.y + 1
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x - 1,
                    y = loc.y
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x,
                    y = loc.y - 1
                }))
                if (!FindTreasureHint(new Location()
                {
                    x = loc.x + 1,
                    y = loc.y
                }))
                {
                    hintRefs.RemoveAt(hintRefs.Count - 1);
                    return false;
                }
                break;
        }



        return true;
    }
    #endregion
}
