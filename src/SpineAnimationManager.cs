/*
 * Drives a Spine skeleton through its idle, waiting, chosen, match, right and wrong animations.
 * When allowChoose is set, a coroutine counts one tick per second while the piece is not chosen.
 * Once the count reaches a random threshold, it plays WAITING for half a second and returns to
 * idle, which resets the count. The idle and chosen states both reset the count; the other states
 * only clear the chosen flag.
 */
using UnityEngine;
using System.Collections;

public class SpineAnimationManager : MonoBehaviour
{
    public bool allowChoose = false;

    public bool isTutorial = false;

    #region
    private SkeletonAnimation spineAnims;
    private int spineAnimTimer;
    private int waitingTime;
    private bool isChosen;
    #endregion

    void Start()
    {
        spineAnims = GetComponent<SkeletonAnimation>();

        if (spineAnims)
        {
            this.SpineStateIdle();

            if (allowChoose == true)
            {
                // Integer Random.Range excludes the upper bound, so the threshold is 20 to 40
                // ticks.
                waitingTime = Random.Range(20, 41);
                StartCoroutine(PlaySpineAnims());
            }
        }
    }
    
    #region Methods

    public void SpineStateIdle()
    {
        // Tutorial instances keep their own scale; all others use 0.85 when idle and 0.9 when
        // chosen.
        if(isTutorial == false)
            this.transform.localScale = new Vector3 (.85f,.85f,1f);

        this.isChosen = false;
        spineAnimTimer = 0;
        spineAnims.Reset();
        spineAnims.state.SetAnimation(0, SpineAnimState.IDLE.ToString(), true);
    }

    public void SpineStateWaiting()
    {
        spineAnims.Reset();
        spineAnims.state.SetAnimation(0, SpineAnimState.WAITING.ToString(), false);
    }

    public void SpineStateChosen()
    {
        if(isTutorial == false)
            this.transform.localScale = new Vector3 (.9f,.9f,1f);

        this.isChosen = true;
        spineAnimTimer = 0;
        spineAnims.Reset();
        spineAnims.state.SetAnimation(0, SpineAnimState.CHOOSE.ToString(), true);
    }

    public void SpineStateMatch()
    {
        this.isChosen = false;
        spineAnims.Reset();
        spineAnims.state.SetAnimation(0, SpineAnimState.MATCH.ToString(), true);
        // Invoke calls by method name, so renaming SpineStateIdle would stop match from returning
        // to idle after 1.1 seconds.
        Invoke("SpineStateIdle", 1.1f);
    }

    public void SpineStateRight()
    {
        this.isChosen = false;
        spineAnims.Reset();
        spineAnims.state.SetAnimation(0, SpineAnimState.RIGHT.ToString(), false);
    }

    public void SpineStateWrong()
    {
        this.isChosen = false;
        spineAnims.Reset();
        spineAnims.state.SetAnimation(0, SpineAnimState.WRONG.ToString(), true);
    }
    #endregion

    public IEnumerator PlaySpineAnims()
    {
        while(true) 
        {
            // Each loop waits about one second, plus 0.5 when WAITING plays. For example, a
            // threshold of 25 plays WAITING after roughly 25 unchosen seconds.
            if (spineAnimTimer >= waitingTime)
            {
                this.SpineStateWaiting();
                yield return new WaitForSeconds(0.5f);
                this.SpineStateIdle();
            }

            yield return new WaitForSeconds(1);

            // While chosen the count pauses rather than resets, though entering the chosen state
            // has already set it to 0.
            if (isChosen == false)
                spineAnimTimer++;
        }
    }

    void OnDestroy()
    {
        // Stops the endless PlaySpineAnims loop.
        this.StopAllCoroutines();
    }
}
