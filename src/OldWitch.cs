/*
 * A witch obstacle that launches the magic bubble puzzle. Setup stores the bubble count and places
 * her under GameManager, scaled by the screen scale. Start waits 0.1 seconds, plays the attack
 * animation, waits 0.5 more and calls Attack. Attack creates a MagicBubble, runs its Setup with
 * the stored count, makes this witch its owner, shows it with its decoys and plays a sound; the
 * bubble later calls ShowHappyAnim on its owner when solved.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OldWitch : Obstacle
{
    #region POPSICLE VARIABLE
    public AudioClip showBubbleSound;

    private SkeletonAnimation skeletonAnimation;
    private int bubbleNum;

    #endregion

    public OldWitch()
    {
        
    }

    #region POPSICLE FUNCTION
    private void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // Registers this skeleton with CharacterAnimManager, replacing whatever it held before.
        SingletonMono<CharacterAnimManager>.instance.spineAnims = skeletonAnimation;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(StartPlayWithBubble());
    }

    IEnumerator StartPlayWithBubble()
    {
        yield return new WaitForSeconds(0.1f);
        ShowAttackAnim();
        yield return new WaitForSeconds(0.5f);
        Attack();       
    }

    public void ShowAttackAnim()
    {
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0, "LAMPHEP", false);
        skeletonAnimation.state.AddAnimation(0, "IDLE", true, 4f);
    }

    public void ShowHappyAnim()
    {
        skeletonAnimation.Reset();
        skeletonAnimation.state.SetAnimation(0, "HAPPY", false);
        skeletonAnimation.state.AddAnimation(0, "IDLE", true, 1.5f);
    }

    public void Attack()
    {
        MagicBubble mb = SingletonMono<TileManager>.instance.CreateSupport<MagicBubble>(SupportType.MagicBubble);
        mb.Setup(bubbleNum);
        mb.owner = this;
        mb.ShowMagicBubble();

        AudioSource.PlayClipAtPoint(showBubbleSound, Vector3.zero, SingletonMono<AudioManager>.instance.soundVolume);
    }

    public override void Setup(object param)
    {
        bubbleNum = (int)param;
        transform.parent = SingletonMono<GameManager>.instance.transform;
        transform.localScale = Vector3.one * GUIManager.screenScale;
        transform.localPosition = new Vector3(0.7f, 3.45f * GUIManager.screenScale, 1f);
        skeletonAnimation.state.SetAnimation(0, "IDLE", true);
    }
    #endregion
}
