/*
 * Plays character reactions on a SkeletonAnimation and returns to IDLE after a non-looping
 * reaction ends. Each public method passes a lowercase key to ChangeAnimation. ChangeAnimation
 * sets the skeleton's loop flag and uppercase animation name, resets it, and records the state,
 * timer and loop flag. Update then times non-looping reactions against the duration table and
 * switches back to looping idle when the time is up.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrawberryGirl : MonoBehaviour
{
    private float _timer = 0f;
    private string _currentState = "IDLE";
    private bool _isLoop = true;
    /// <summary>
    /// Seconds per reaction, keyed by the uppercase state names. Update indexes the table by
    /// _currentState, so any state that can run without looping needs an entry here.
    /// </summary>
    private Dictionary<string, float> AnimationDurationList = new Dictionary<string, float>();

    void Awake()
    {
        AnimationDurationList.Add("WRONG", 1.167f);
        AnimationDurationList.Add("RIGHT", 1.167f);
        AnimationDurationList.Add("WAKE_UP", 2.5f);
        AnimationDurationList.Add("FUN", 2.5f);
        AnimationDurationList.Add("SCARY", 2.5f);
    }
    
    void Start ()
    {
        
    }
    
    void Update ()
    {
        // Looping reactions never return to idle on their own. For example, DoRight(false) goes
        // back to idle once about 1.167 s of deltaTime has built up, roughly 70 frames at 60 fps.
        if (_currentState != "IDLE" && !_isLoop)
        {
            _timer += Time.deltaTime;
            if (_timer >= AnimationDurationList[_currentState])
            {
                ChangeAnimation("idle", true);
                _timer = 0f;
            }
        }
    }

    #region Public Methods

    public void DoWrong(bool loop)
    {
        ChangeAnimation("wrong", loop);
    }

    public void DoRight(bool loop)
    {
        ChangeAnimation("right", loop);
    }

    public void WakeUp(bool loop)
    {
        ChangeAnimation("wake_up", loop);
    }

    public void Fun(bool loop)
    {
        ChangeAnimation("fun", loop);
    }

    public void Scary(bool loop)
    {
        ChangeAnimation("scary", loop);
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Each case repeats the same steps. A new animation needs its own case here and, if it can run
    /// without looping, an entry in the Awake table.
    /// </summary>
    private void ChangeAnimation(string animationName, bool loop)
    {
        switch (animationName)
        {
            case "idle":
                GetComponent<SkeletonAnimation>().loop = loop;
                GetComponent<SkeletonAnimation>().AnimationName = "IDLE";
                GetComponent<SkeletonAnimation>().Reset();
                _currentState = "IDLE";
                _timer = 0f;
                _isLoop = loop;
                break;
            case "right":
                GetComponent<SkeletonAnimation>().loop = loop;
                GetComponent<SkeletonAnimation>().AnimationName = "RIGHT";
                GetComponent<SkeletonAnimation>().Reset();
                _currentState = "RIGHT";
                _timer = 0f;
                _isLoop = loop;
                break;
            case "wrong":
                GetComponent<SkeletonAnimation>().loop = loop;
                GetComponent<SkeletonAnimation>().AnimationName = "WRONG";
                GetComponent<SkeletonAnimation>().Reset();
                _currentState = "WRONG";
                _timer = 0f;
                _isLoop = loop;
                break;
            case "fun":
                GetComponent<SkeletonAnimation>().loop = loop;
                GetComponent<SkeletonAnimation>().AnimationName = "FUN";
                GetComponent<SkeletonAnimation>().Reset();
                _currentState = "FUN";
                _timer = 0f;
                _isLoop = loop;
                break;
            case "wake_up":
                // Wake-up starts only from IDLE, so it cannot interrupt a reaction; calling it
                // during RIGHT does nothing.
                if (_currentState == "IDLE")
                {
                    GetComponent<SkeletonAnimation>().loop = loop;
                    GetComponent<SkeletonAnimation>().AnimationName = "WAKE_UP";
                    GetComponent<SkeletonAnimation>().Reset();
                    _currentState = "WAKE_UP";
                    _timer = 0f;
                    _isLoop = loop;
                }
                break;
            case "scary":
                GetComponent<SkeletonAnimation>().loop = loop;
                GetComponent<SkeletonAnimation>().AnimationName = "SCARY";
                GetComponent<SkeletonAnimation>().Reset();
                _currentState = "SCARY";
                _timer = 0f;
                _isLoop = loop;
                break;
            // An unknown name leaves the animation, state and timer unchanged.
            default:
                return;
        }
    }

    #endregion
}
