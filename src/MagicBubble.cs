/*
 * Runs the magic bubble puzzle: one bubble shows the correct icon for a locked result tile, and
 * its dependents list holds decoy bubbles with other icons, each on its own locked tile. Setup,
 * called on the correct bubble, picks free tiles, takes the first and creates decoys on the rest
 * through TileManager.CreateSupport and SetupMagicBubbleDependent. A tap on the correct bubble, or
 * Play, runs CorrectCo, which plays the disappear animations, destroys the decoys and itself,
 * reveals the tile, scores the move and checks completion. A tap on a decoy calls RemoveStar(3)
 * and switches to the out-of-stars view; rightValue decides which path a tap takes.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicBubble : Support
{
    #region POPSICLE VARIABLE
    public OldWitch owner;
    /// <summary>
    /// Decoys created by this bubble's Setup; empty on the decoys themselves, and destroyed by
    /// CorrectCo.
    /// </summary>
    public List<MagicBubble> dependents;
    public SpriteRenderer tileTypeRenderer;
    public AudioClip rightSound;
    public AudioClip wrongSound;

    /// <summary>
    /// True only on the bubble placed by Setup; SetupMagicBubbleDependent sets it false on decoys,
    /// and OnMouseUp branches on it.
    /// </summary>
    public bool rightValue;

    /// <summary>
    /// Total bubbles wanted, the correct one included.
    /// </summary>
    private int bubbleNumber;

    private SkeletonAnimation skeletonAnimation;
    #endregion

    public MagicBubble()
    {

    }

    #region POPSICLE FUNCTION
    private void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    public void ShowMagicBubble()
    {
        ShowAppearState();
        foreach (MagicBubble mb in dependents)
        {
            mb.ShowAppearState();
        }
    }

    public void ShowAppearState()
    {
        // Reset clears the skeleton before APPEAR plays once, and IDLE is queued to loop after a
        // 0.8 second delay.
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0, "APPEAR", false);
        skeletonAnimation.state.AddAnimation(0, "IDLE", true, 0.8f);
    }

    public void ShowDisAppearState()
    {
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0, "DISAPPEAR", false);
        tileTypeRenderer.sprite = null;
    }

    public override void Setup(object param)
    {
        bubbleNumber = (int)param;
        List<ResultTile> listEmpty = SingletonMono<TileManager>.instance.GetResultTileEmpty(false);
        Util.Shuffle(listEmpty);

        List<ResultTile> listAvailable = new List<ResultTile>();
        // Only tiles that are neither locked nor already holding a support can take a bubble.
        foreach (ResultTile rs in listEmpty)
        {
            if (!rs.isLock && rs.tileReference == null)
            {
                listAvailable.Add(rs);
            }
        }

        // Example: bubbleNumber 3 needs at least three free tiles; the correct bubble takes index
        // 0 and decoys take indices 1 and 2.
        if (listAvailable.Count >= bubbleNumber)
        {
            Util.Shuffle(listAvailable);
            location = listAvailable[0].location;
            // The icon is the tile's own result type, which is what makes this the correct bubble.
            tileTypeRenderer.sprite = SingletonMono<TileManager>.instance.GetIconSprite(listAvailable[0].civiTypeResult);
            SingletonMono<TileManager>.instance.GetResultTileByLocation(location).isLock = true;
            SingletonMono<TileManager>.instance.GetResultTileByLocation(location).GetComponent<BoxCollider2D>().enabled = false;
            transform.parent = SingletonMono<TileManager>.instance.transform;
            transform.localScale = 0.75f * Vector3.one;
            UpdatePosition(location);
            listAvailable[0].tileReference = this;
            rightValue = true;

            // decoysLeft counts the decoys still to make, so bubbleNumber 1 makes none.
            int decoysLeft = bubbleNumber - 1;
            for (int i = 1; i < listAvailable.Count && decoysLeft > 0; i++)
            {
                MagicBubble mb = SingletonMono<TileManager>.instance.CreateSupport<MagicBubble>(SupportType.MagicBubble);
                mb.SetupMagicBubbleDependent(listAvailable[i], this);
                dependents.Add(mb);                
                decoysLeft--;
                if (decoysLeft == 0)
                    break;
            }
        }
        else
        {
            Debug.LogError("Not enough space for magic bubble, haha");
            OnItemDestroy();
        }
    }

    public void SetupMagicBubbleDependent(ResultTile resultTile, MagicBubble dependent)
    {
        // UnityEngine's integer Random.Range excludes its upper bound, so values run from 1 to
        // currentBoardSize; the loop rerolls until the value differs from the tile's result, e.g.
        // on a size-6 board with result 4 any of 1, 2, 3, 5 or 6.
        int value = Random.Range(1, SingletonMono<DataManager>.instance.currentBoardSize + 1);
        while (value == (int)resultTile.civiTypeResult)
        {
            value = Random.Range(1, SingletonMono<DataManager>.instance.currentBoardSize + 1);
        }
        tileTypeRenderer.sprite = SingletonMono<TileManager>.instance.GetIconSprite((CiviType)value);
        rightValue = false;
        owner = dependent.owner; 
        location = resultTile.location;
        resultTile.tileReference = this;
        SingletonMono<TileManager>.instance.GetResultTileByLocation(location).isLock = true;
        SingletonMono<TileManager>.instance.GetResultTileByLocation(location).GetComponent<BoxCollider2D>().enabled = false;
        transform.parent = SingletonMono<TileManager>.instance.transform;
        transform.localScale = 0.75f * Vector3.one;
        UpdatePosition(location);
    }

    public override void Play()
    {
        base.Play();
        StartCoroutine(CorrectCo());
    }

    public IEnumerator CorrectCo()
    {
        // Read before any wait, so changes to mechanicMove while the coroutine runs do not reach
        // the score check.
        var curMove = SingletonMono<DataManager>.instance.mechanicMove;

        ShowDisAppearState();
        AudioSource.PlayClipAtPoint(rightSound, Vector3.zero, SingletonMono<AudioManager>.instance.soundVolume);
        yield return new WaitForSeconds(0.5f);

        owner.GetComponent<OldWitch>().ShowHappyAnim();
        foreach (MagicBubble bubble in dependents)
        {
            bubble.ShowDisAppearState();
        }
        yield return new WaitForSeconds(0.7f);           
        // Decoys are destroyed 0.7 seconds after their disappear animation starts.
        foreach (MagicBubble bubble in dependents)
        {
            bubble.OnItemDestroy();
        }

        ResultTile correctTarget = SingletonMono<TileManager>.instance.GetResultTileByLocation(location);
        correctTarget.ShowResult();

        SingletonMono<GameManager>.instance.ShowTextEffect(CandyTextEffect.BubbleCleared.ToString(), 0.4f);

        // A null result awards nothing; an early guess adds a one-second pause before its extra
        // text effect.
        var ms = SingletonMono<TileManager>.instance.CheckScoreForMechanic(curMove);
        if (ms != null)
        {
            SingletonMono<DataManager>.instance.UpdateScore(ms.score);
            SingletonMono<GameManager>.instance.ShowScoreIndicator(ms.score, correctTarget.civiComplete.transform.position, GameConfig.BONUS_SCORE_TEXT_FONT_SIZE);                  
            if (ms.isEarlyGuess)
            {
                yield return new WaitForSeconds(1f);
                SingletonMono<GameManager>.instance.ShowTextEffect(ms.textEffect.ToString(), 0.6f);
            }
        }
        
        yield return new WaitForSeconds(0.1f);
        int wCombo = SingletonMono<TileManager>.instance.CheckForCompleteRule(location);
        // Example: with no combo the wait is 0.2 seconds; each combo adds
        // DISPLAY_COMBO_SCORE_TIME, so the bubble stays until the combo display has had its time.
        float wTime = wCombo * GameConfig.DISPLAY_COMBO_SCORE_TIME + 0.2f;

       

        SingletonMono<GameManager>.instance.CheckComplete();

        yield return new WaitForSeconds(wTime);
             
        OnItemDestroy();
        yield return null;
    }

    private void ValidateBoardWithPosition(Location loc, CiviType type)
    {
        for (int i = 0; i < SingletonMono<DataManager>.instance.currentBoardSize; i++)
        {
            if (i != loc.y)
            {
                ResultTile tempRs = SingletonMono<TileManager>.instance.GetResultTileByLocation(location.x, i);
                if (tempRs.civiTypeResult == type)
                {                    
                    tempRs.Remove();
                    break;
                }
            }
        }

        for (int i = 0; i < SingletonMono<DataManager>.instance.currentBoardSize; i++)
        {
            if (i != loc.x)
            {
                ResultTile tempRs = SingletonMono<TileManager>.instance.GetResultTileByLocation(i, location.y);
                if (tempRs.civiTypeResult == type)
                {
                    tempRs.Remove();
                    break;
                }
            }
        }
    }

    void OnMouseUp()
    {
        Debug.LogError("haha, you click on me, magic bubble");
        // A bubble takes one tap; its reveal or wrong-bubble handling runs on from there.
        GetComponent<Collider2D>().enabled = false;
        if (rightValue)
        {
            // The move counter rises and ice supports update before the reveal starts.
            SingletonMono<DataManager>.instance.mechanicMove++;
            SingletonMono<TileManager>.instance.UpdateIceSupports();
            StartCoroutine(CorrectCo());
        }
        else
        {
            ShowDisAppearState();
            AudioSource.PlayClipAtPoint(wrongSound, Vector3.zero, SingletonMono<AudioManager>.instance.soundVolume);
            StartCoroutine(WrongBubbleHandler());
        }
    }

    /// <summary>
    /// Unlike CorrectCo this never destroys the bubble: after RemoveStar(3) it waits 1 second for
    /// the text effect and 2 more before switching view.
    /// </summary>
    IEnumerator WrongBubbleHandler()
    {
        SingletonMono<GameManager>.instance.RemoveStar(3);
        yield return new WaitForSeconds(1f);
        SingletonMono<GameManager>.instance.ShowTextEffect(CandyTextEffect.WrongBubble.ToString(), 0.4f);
        yield return new WaitForSeconds(2f);
        ViewManager.SwitchView(ViewIndex.OutOfStarView);
    }
    #endregion
}
