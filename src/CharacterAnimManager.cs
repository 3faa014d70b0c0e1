/*
 * Drives a Spine character. Each state method resets the idle timer and the skeleton, plays a
 * one-shot animation on track 0 and queues a looping IDLE after it. The PlaySpineAnims coroutine
 * counts idle seconds and plays the chosen animation at a random threshold. Because every state
 * method resets the timer, that animation plays only after a stretch with no other state change.
 * Each method returns early when spineAnims is null.
 */
using System.Collections;
using UnityEngine;

//For spine character = witch
public class CharacterAnimManager : SingletonMono<CharacterAnimManager>
{

    public SkeletonAnimation spineAnims;

    /// <summary>
    /// Counts whole seconds in PlaySpineAnims, and every state change resets it to 0. The chosen
    /// animation plays once it reaches waitingTime, which PlaySpineAnims sets to 20 to 40 seconds.
    /// </summary>
    int spineAnimTimer = 0;
    int waitingTime = 0;

    public void SpineStateIdle()
    {
        if (spineAnims == null)
            return;

        this.spineAnimTimer = 0;

        spineAnims.Reset();

        // IDLE loops, and nothing is queued after it.
        spineAnims.state.SetAnimation(0, CharacterSpineAnimState.IDLE.ToString(), true);
    }

    public void SpineStateRight()
    {
        if (spineAnims == null)
            return;

        this.spineAnimTimer = 0;
        spineAnims.Reset();

        // The default character and the PirateWitch, Classic and Tutorial mechanics use RIGHT. Any
        // other mechanic shows HAPPY.
        if (GameManager.instance.useDefaultChar
				|| DataManager.instance.curMechanic == GameMechanic.PirateWitch
				|| DataManager.instance.curMechanic == GameMechanic.Classic
				|| DataManager.instance.curMechanic == GameMechanic.Tutorial)
        {
            spineAnims.state.SetAnimation(0, CharacterSpineAnimState.RIGHT.ToString(), false);
            // IDLE is queued with a 2-second delay and loops once it starts.
            spineAnims.state.AddAnimation(0, CharacterSpineAnimState.IDLE.ToString(), true, 2f);
        }
        else
        {
            spineAnims.state.SetAnimation(0, CharacterSpineAnimState.HAPPY.ToString(), false);
            spineAnims.state.AddAnimation(0, CharacterSpineAnimState.IDLE.ToString(), true, 1.5f);
        }
    }

    public void SpineStateWrong()
    {
        if (spineAnims == null)
            return;

        this.spineAnimTimer = 0;
        spineAnims.Reset();

        if (GameManager.instance.useDefaultChar
                || DataManager.instance.curMechanic == GameMechanic.PirateWitch
                || DataManager.instance.curMechanic == GameMechanic.Classic
				|| DataManager.instance.curMechanic == GameMechanic.Tutorial)
        {
            spineAnims.state.SetAnimation(0, CharacterSpineAnimState.WRONG.ToString(), false);
            spineAnims.state.AddAnimation(0, CharacterSpineAnimState.IDLE.ToString(), true,1f);
        }
        else
        {
            // Outside the listed mechanics, a wrong answer shows the same HAPPY animation as a
            // right one.
            spineAnims.state.SetAnimation(0, CharacterSpineAnimState.HAPPY.ToString(), false);
            spineAnims.state.AddAnimation(0, CharacterSpineAnimState.IDLE.ToString(), true, 1.5f);
        }
    }

    public void SpineStateChosen()
    {
        if (this.spineAnims == null)
            return;

        this.spineAnimTimer = 0;
        this.spineAnims.Reset();

        // SELLECTION plays once, then IDLE resumes after a 1-second delay.
        this.spineAnims.state.SetAnimation(0, CharacterSpineAnimState.SELLECTION.ToString(), false);
        this.spineAnims.state.AddAnimation(0, CharacterSpineAnimState.IDLE.ToString(), true, 1f);
    }

    public IEnumerator PlaySpineAnims()
    {
        // Seconds of idle before the chosen animation plays, as SpineAnimationManager waits.
        this.waitingTime = Random.Range(20, 41);
        // waitingTime is picked once per coroutine start, so every cycle uses the same threshold.
        while (true)
        {
            // SpineStateChosen resets the timer. With waitingTime 25, the animation fires at 25
            // seconds and again 25 seconds later if no other state change comes in between.
            if (this.spineAnimTimer >= this.waitingTime)
                this.SpineStateChosen();

            yield return new WaitForSeconds(1.0f);
            this.spineAnimTimer++;
        }
    }

    void OnMouseUp()
    {
        // Taps on the character are ignored unless a game is in progress.
        if (GameManager.instance.IsPlaying)
            this.SpineStateChosen();
    }

    void OnDestroy()
    {
        // Stops the endless PlaySpineAnims loop along with any other coroutine on this component.
        this.StopAllCoroutines();
    }
}
