/*
 * Places a group of linked portals on empty result tiles that share one result type, and when one
 * is played, reveals the others' tile results and removes every portal. Setup on the first portal
 * reads the group size from param, picks a random type with enough empty tiles, takes the first
 * tile itself and spawns the rest through TileManager. Each portal then gets every other portal as
 * a dependent, so whichever one is played can drive the group. Playing spins the played tile's
 * candy out, shows the dependents' results, checks combo rules for each dependent tile, destroys
 * the dependents and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SuperPortal : Support
{
    /// <summary>
    /// Other portals in the same group; the played portal reveals their tiles and destroys them.
    /// </summary>
    public List<SuperPortal> dependents;

    /// <summary>
    /// Group size, taken from Setup's param; it is set only on the portal whose Setup runs.
    /// </summary>
    int portalNum;

    SkeletonAnimation spineAnim;
    void Start()
    {
        spineAnim = GetComponent<SkeletonAnimation>();
      // The appear animation plays once, then the looping portal animation is queued after 1.3 s.
      spineAnim.state.SetAnimation(0,"portal_pink_appear",false);
        spineAnim.state.AddAnimation(0,"portal_pink",true,1.3f);
    }

    public void PlayDisappearAnim()
    {
        spineAnim.Reset();
      spineAnim.state.SetAnimation(0,"portal_pink_disappear",false);
    }
    public void UpdatePosition(Location location)
    {

        // Board position minus offset, nudged 0.1 left and 0.6 down in local space under
        // TileManager.
        Vector3 newPos = Board.GetPosition(location) - offset;
        newPos.x -= 0.1f;
        newPos.y -= 0.6f;
        this.transform.localPosition = newPos;
    }
    public override void Setup(object param)
    {
        // param must be a boxed int, or the cast throws.
        portalNum = (int)param;

        if(dependents == null)dependents = new List<SuperPortal>();

        List<ResultTile> listEmptyResults = TileManager.instance.GetResultTileEmpty();
        Util.Shuffle<ResultTile>(listEmptyResults);

        List<ResultTile> validSpotResult = ChooseResultTilePortal(listEmptyResults);

        // All candidates share one type: with portalNum 3 and four empty tiles of that type, this
        // portal takes index 0 and new portals take indices 1 and 2.
        if(validSpotResult.Count >= portalNum)
        {
            location = validSpotResult[0].location;
            this.transform.parent = TileManager.instance.transform;
            this.transform.localScale = 0.6f*Vector3.one;
            UpdatePosition(location);
            validSpotResult[0].tileReference = this;

            // listPortal holds the whole group, this portal included, so each new portal can
            // receive all the others.
            List<SuperPortal> listPortal = new List<SuperPortal>();
            listPortal.Add(this);
            for(int i=1; i<portalNum; i++)
            {
                SuperPortal portal = TileManager.instance.CreateSupport<SuperPortal>(SupportType.SupperPortal);
                portal.SetupSuperPortal( validSpotResult[i] );
                dependents.Add(portal);
                listPortal.Add(portal);
            }

            // This portal's dependents already hold the spawned portals; each spawned portal now
            // gets the group minus itself.
            for(int i=0; i<dependents.Count;i++)
            {
                SuperPortal dependent = dependents[i];
                dependent.SetupDependents(listPortal);
            }

        }else{
            // Without enough empty tiles of one type, no portal is placed and this one is
            // destroyed.
            Debug.LogError("Not enough space for super portal, haha");
            OnItemDestroy();
        }
    }


    public void SetupDependents(List<SuperPortal> list)
    {
        // Adds each portal in the list except this one; an empty list leaves dependents unchanged.
        if (list.Count == 0) return;
        if (dependents == null) dependents = new List<SuperPortal>();
        for (int i=0; i<list.Count; i++)
        {
            SuperPortal item = list[i];
            if(item != this)dependents.Add(item);
        }
    }

    /// <summary>
    /// Places a spawned portal on the given tile and links the tile to it, without choosing tiles
    /// or spawning others.
    /// </summary>
    public void SetupSuperPortal(ResultTile resultTile)
    {
        location = resultTile.location;
        resultTile.tileReference = this;
        this.transform.parent = TileManager.instance.transform;
        this.transform.localScale = 0.6f*Vector3.one;
        UpdatePosition(location);
    }

    public override void Play()
    {
        base.Play();
        StartCoroutine(CorrectCo());
    }

    public void Hide(GameObject civi)
    {
        

        iTween.ScaleTo(civi, iTween.Hash(
            "scale", Vector3.zero,
            "time",0.3f,
            "easetype",iTween.EaseType.linear
            ));

        iTween.RotateTo(civi, iTween.Hash(
            "z",720,
            "time",0.5f,
            "easetype",iTween.EaseType.linear       
            ));
    }

    public void Show(GameObject civi)
    {
        iTween.ScaleTo(civi, iTween.Hash(
            "scale", 0.8f*Vector3.one,
            "time",0.3f,
            "easetype",iTween.EaseType.linear
            ));
    }


    public IEnumerator CorrectCo()
    {
        // The played portal's own tile: its candy shrinks away first, then the dependents' tiles
        // show their results, growing from zero while spinning.
        ResultTile result = TileManager.instance.GetResultTileByLocation(location);
        Hide(result.civiComplete.gameObject);
        // Captured before any wait, so scoring uses the move that triggered the portal.
        int curMove = DataManager.instance.mechanicMove;
        yield return new WaitForSeconds(0.5f);
        for(int i=0; i<dependents.Count; i++)
        {
            SuperPortal dependent = dependents[i];
            ResultTile dependentResult = TileManager.instance.GetResultTileByLocation(dependent.location);
            dependentResult.ShowResult();
            iTween.RotateTo(dependentResult.civiComplete.gameObject, iTween.Hash(
                "z",720,
                "time",0.5f,
                "easetype",iTween.EaseType.linear       
                ));
            iTween.ScaleFrom(dependentResult.civiComplete.gameObject,iTween.Hash(
            "scale", Vector3.zero,
            "time",0.3f,
            "easetype",iTween.EaseType.linear
            ));
        }
        yield return new WaitForSeconds(0.2f);
        for(int i=0; i<dependents.Count; i++)
        {
            SuperPortal dependent = dependents[i];
            dependent.GetComponent<SuperPortal>().PlayDisappearAnim();
        }
        yield return new WaitForSeconds(0.2f);
        // After the dependents' portals disappear, the played tile's candy grows back to 0.8 scale
        // and spins, and this portal plays its own disappear animation.
        iTween.ScaleTo(result.civiComplete.gameObject, iTween.Hash(
            "scale",0.8f*Vector3.one,
            "time",0.3f,
            "easetype",iTween.EaseType.linear
            ));
        iTween.RotateTo(result.civiComplete.gameObject,iTween.Hash(
            "z",720,"time",0.5f,
            "easetype",iTween.EaseType.linear
            ));
        PlayDisappearAnim();
        yield return new WaitForSeconds(0.5f);
        GameManager.instance.ShowTextEffect(CandyTextEffect.PortalCleared.ToString(),0.4f);
        MechanicScore ms = TileManager.instance.CheckScoreForMechanic(curMove);
        if(ms != null)
        {
            DataManager.instance.UpdateScore(ms.score);
            GameManager.instance.ShowScoreIndicator(ms.score,result.civiComplete.transform.position,GameConfig.BONUS_SCORE_TEXT_FONT_SIZE);

            if(ms.isEarlyGuess)
            {
                yield return new WaitForSeconds(1f);

                GameManager.instance.ShowTextEffect(ms.textEffect.ToString(),0.6f);
            }

        }
        yield return new WaitForSeconds(0.1f);
        // Checks combo rules on each dependent tile in turn, waiting combo ×
        // DISPLAY_COMBO_SCORE_TIME after each; zero combos add no wait.
        for(int i=0; i<dependents.Count; i++)
        {
            SuperPortal dependent = dependents[i];
            int combo = TileManager.instance.CheckForCompleteRule(dependent.location);
            float wtime = combo * GameConfig.DISPLAY_COMBO_SCORE_TIME;
            yield return new WaitForSeconds(wtime);
        }

        yield return new WaitForSeconds(0.1f);
        // Dependents are destroyed, which also unlocks their tiles, before the list is cleared and
        // before this portal's own combo check.
        for(int i=0; i<dependents.Count; i++)
        {
            SuperPortal dependent = dependents[i];
            dependent.OnItemDestroy();
        }
        dependents.Clear();
        yield return new WaitForSeconds(0.1f);
        // With 1 combo on this tile, the wait is DISPLAY_COMBO_SCORE_TIME + 0.2 s before this
        // portal destroys itself.
        int comboNum = TileManager.instance.CheckForCompleteRule(location);
        float dtime = (comboNum * GameConfig.DISPLAY_COMBO_SCORE_TIME) + 0.2f;
        GameManager.instance.CheckComplete();
        yield return new WaitForSeconds(dtime);


        OnItemDestroy();
        
    }

    

    /// <summary>
    /// Tries types 1..currentBoardSize in shuffled order and returns the empty tiles of the first
    /// type with at least portalNum of them; for example, with the order 3, 1, 2 and portalNum 2,
    /// if type 3 has one tile and type 1 has two, type 1's tiles are returned. If no type
    /// qualifies, the last type's shorter list comes back and Setup takes its error branch.
    /// </summary>
    public List<ResultTile> ChooseResultTilePortal(List<ResultTile> listResultTileEmpty)
    {
        List<int> shuffleList = new List<int>();
        for(int i=1; i<=DataManager.instance.currentBoardSize; i++)
        {
            shuffleList.Add(i);
        }
        List<ResultTile> validSpotResult = new List<ResultTile>();

        shuffleList = Util.Shuffle<int>(shuffleList);
        for(int i=0;i<shuffleList.Count; i++)
        {
            validSpotResult = listResultTileEmpty.FindAll(x => (int)x.civiTypeResult == shuffleList[i]);
            if(validSpotResult.Count >= portalNum)
            {
                break;
            }
        }
        return validSpotResult;
    }

}
