/*
 * A witch obstacle that starts the flag support mechanic. Setup stores a string parameter and
 * places her under GameManager; Start waits 0.1 seconds, plays DOMAGIC, waits 0.5 more and calls
 * Attack. Attack splits the stored string into two integers and runs
 * TileManager.SetupSupportMechanic for SupportType.Flag as a coroutine on this object.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OldWomanWitch : Obstacle
{
    #region POPSICLE VARIABLE
    private SkeletonAnimation skeletonAnimation;

    private string globeParam;
    #endregion

    public OldWomanWitch()
    {
        
    }

    #region POPSICLE FUNCTION
    private void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        SingletonMono<CharacterAnimManager>.instance.spineAnims = skeletonAnimation;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(StartPlayWithMagicGlobe());
    }

    IEnumerator StartPlayWithMagicGlobe()
    {
        yield return new WaitForSeconds(0.1f);
        ShowAttackAnim();
        yield return new WaitForSeconds(0.5f);
        Attack();
    }

    public void ShowAttackAnim()
    {
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0, "DOMAGIC", false);
        skeletonAnimation.state.AddAnimation(0, "IDLE", true, 2f);
    }

    public void ShowHappyAnim()
    {
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0, "HAPPY", false);
        skeletonAnimation.state.AddAnimation(0, "IDLE", true, 1.5f);
    }

    public void Attack()
    {
        // The parameter must hold two integers separated by '|', e.g. "3|2" passes 3 and 2; text
        // after a second '|' is ignored, a missing part throws on pp[1] and non-numeric text
        // throws in int.Parse.
        string[] pp = globeParam.Split('|');
        StartCoroutine(SingletonMono<TileManager>.instance.SetupSupportMechanic(SupportType.Flag, int.Parse(pp[0]), int.Parse(pp[1])));
    }

    public override void Setup(object param)
    {
        globeParam = (string)param;
        transform.parent = SingletonMono<GameManager>.instance.transform;
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(0.5f, 2.72f, 1f);
        skeletonAnimation.state.SetAnimation(0, "IDLE", true);
    }
    #endregion
}
