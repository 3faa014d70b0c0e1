/*
 * Pairs two empty result tiles that share a candy type with linked portals. Setup chooses the
 * type, places this portal on the first tile and creates a partner portal on the second through
 * TileManager.CreateSupport, each holding the other in dependent. When this portal is played,
 * CorrectCo swirls its tile's candy away, reveals the partner tile's result, plays both disappear
 * animations, scores the move, runs combo checks for both tiles and destroys both portals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Portal : Support
{
    /// <summary>
    /// The linked portal; it is set on both sides, so each portal's dependent is the other one.
    /// </summary>
    public Portal dependent;

    public override void Setup(object param)
    {
        List<ResultTile> emptyResultTileList = TileManager.instance.GetResultTileEmpty(false);
        emptyResultTileList.Shuffle();
        List<ResultTile> validResultTileList = ChooseResultTilePortal(emptyResultTileList);

        // Fewer than two tiles means no candy type had a pair of empty tiles, so the portal
        // removes itself.
        if (validResultTileList.Count >= 2)
        {
            location = validResultTileList[0].location;

            transform.parent = TileManager.instance.transform;
            transform.localScale = Vector3.one;

            UpdatePosition(location);
            validResultTileList[0].tileReference = this;

            // Only the portal created here runs Setup's search; the partner is configured through
            // SetupPortalDependent instead.
            dependent = TileManager.instance.CreateSupport<Portal>(SupportType.Portal);
            dependent.SetupPortalDependent(validResultTileList[1], this);
        }
        else
        {
            Debug.LogError("Not enough space for portal, haha");
            OnItemDestroy();
        }
    }

    /// <summary>
    /// Called on the partner right after creation: it takes the second tile and links back to the
    /// portal that created it.
    /// </summary>
    public void SetupPortalDependent(ResultTile resultTile, Portal dependent)
    {
        this.dependent = dependent;

        location = resultTile.location;

        resultTile.tileReference = this;
        transform.parent = TileManager.instance.transform;
        transform.localScale = Vector3.one;
        UpdatePosition(location);
    }

    public override void Play()
    {
        base.Play();
        StartCoroutine(CorrectCo());
    }

    /// <summary>
    /// Shrinks the given object to zero in 0.3 s while spinning it to 720 degrees on z over 0.5 s.
    /// </summary>
    public void Hide(GameObject civi)
    {
        iTween.ScaleTo(civi, iTween.Hash(
            "scale", Vector3.zero,
            "time", .3f,
            "easetype", iTween.EaseType.linear));

        iTween.RotateTo(civi, iTween.Hash(
            "z", 720,
            "time", .5f,
            "easetype", iTween.EaseType.linear));
    }

    public void Show(GameObject civi)
    {
        iTween.ScaleTo(civi, iTween.Hash(
            "scale", 0.8f * Vector3.one,
            "time", .3f,
            "easetype", iTween.EaseType.linear));
    }

    public IEnumerator CorrectCo()
    {
        ResultTile result = TileManager.instance.GetResultTileByLocation(location);
        Hide(result.civiComplete.gameObject);

        // Captured before the waits so the score check uses the move from when the portal was
        // played.
        int curMove = DataManager.instance.mechanicMove;
        yield return new WaitForSeconds(0.5f);


        ResultTile dependentResult = TileManager.instance.GetResultTileByLocation(dependent.location);
        // The partner tile's result is revealed growing from zero scale with the same spin, so the
        // candy appears to come out of the other portal.
        dependentResult.ShowResult();
        iTween.RotateTo(dependentResult.civiComplete.gameObject, iTween.Hash(
            "z", 720,
            "time", .5f,
            "easetype", iTween.EaseType.linear));
        iTween.ScaleFrom(dependentResult.civiComplete.gameObject, iTween.Hash(
            "scale", Vector3.zero,
            "time", .3f,
            "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.2f);

        dependent.GetComponent<Animator>().Play("DISAPPEAR");
        yield return new WaitForSeconds(0.1f);

        // This portal's own candy is scaled back to 0.8 and spun again after the partner starts
        // disappearing.
        iTween.ScaleTo(result.civiComplete.gameObject, iTween.Hash(
            "scale", 0.8f * Vector3.one,
            "time", .3f,
            "easetype", iTween.EaseType.linear));
        iTween.RotateTo(result.civiComplete.gameObject, iTween.Hash(
            "z", 720,
            "time", .5f,
            "easetype", iTween.EaseType.linear));

        GetComponent<Animator>().Play("DISAPPEAR");
        yield return new WaitForSeconds(0.5f);

        GameManager.instance.ShowTextEffect(CandyTextEffect.PortalCleared.ToString(), 0.4f);

        MechanicScore ms = TileManager.instance.CheckScoreForMechanic(curMove);
        if (ms != null)
        {
            DataManager.instance.UpdateScore(ms.score);
            GameManager.instance.ShowScoreIndicator(ms.score, result.civiComplete.transform.position, GameConfig.BONUS_SCORE_TEXT_FONT_SIZE);

            if (ms.isEarlyGuess)
            {
                yield return new WaitForSeconds(1);
                GameManager.instance.ShowTextEffect(ms.textEffect.ToString(), 0.6f);
            }
        }

        yield return new WaitForSeconds(0.1f);

        // Combos are checked at the partner tile first and the partner is destroyed after its
        // wait; then this tile is checked before the completion check, each wait being combos ×
        // DISPLAY_COMBO_SCORE_TIME + 0.2 s.
        int dCombo = TileManager.instance.CheckForCompleteRule(dependent.location);
        float dTime = dCombo * GameConfig.DISPLAY_COMBO_SCORE_TIME + 0.2f;

        yield return new WaitForSeconds(dTime);

        dependent.OnItemDestroy();

        int wCombo = TileManager.instance.CheckForCompleteRule(location);
        float wTime = wCombo * GameConfig.DISPLAY_COMBO_SCORE_TIME + 0.2f;

        GameManager.instance.CheckComplete();
        yield return new WaitForSeconds(wTime);

        OnItemDestroy();
    }

    /// <summary>
    /// Tries the candy types 1 to boardSize in random order. If none has two tiles, the last list
    /// tried is returned, and Setup checks its count.
    /// </summary>
    public List<ResultTile> ChooseResultTilePortal(List<ResultTile> listResultTileEmpty)
    {
        List<int> shuffleList = new List<int>();
        // Candidate types are the integers 1 to currentBoardSize; on a 4 x 4 board, 1 to 4 are
        // shuffled, for example into 3, 1, 4, 2, and the first with at least two empty tiles wins.
        for (int i = 1; i <= DataManager.instance.currentBoardSize; i++)
        {
            shuffleList.Add(i);
        }
        List<ResultTile> validResultTileList = new List<ResultTile>();
        shuffleList = shuffleList.Shuffle();
        for (int i = 0; i < shuffleList.Count; i++)
        {
            validResultTileList = listResultTileEmpty.FindAll(x => (int)x.civiTypeResult == shuffleList[i]);
            if (validResultTileList.Count >= 2)
            {
                break;
            }
        }
        return validResultTileList;
    }
}
