/*
 * Runs the in-game HUD: an animated coin counter, pause, sound and music buttons that slide in and
 * out through MovableObject, and the user info boards. Sound and music settings are stored as
 * PlayerPrefs floats, which AudioManager.UpdateVolume applies. In the playing scene, the button
 * handlers do nothing unless GameManager reports IsPlaying. Pause leaves through an empty view and
 * a transition to the Home scene.
 */
using UnityEngine;
using System.Collections;

public class InGame : MonoBehaviour
{
    public UILabel coinLabel;
    public Transform coin;
    public UILabel moveLabel;
    public UILabel levelLabel;
    public UIButton soundButton;
    public UIButton musicButton;
    public GameObject ScoreBoard;
    public GameObject LifeBoard;
    public GameObject pauseButton;

    private Coroutine coinCount;
    private Color coinColor;
    private int coinFontSize;

    /// <summary>
    /// Sound shows as on only when the stored value is exactly 1, music only when it is exactly
    /// 0.6, so any other stored value shows as off.
    /// </summary>
    private void CheckSoundStatus()
    {
        if (PlayerPrefs.GetFloat("FxVolume", 1f) == 1f)
        {
            soundButton.normalSprite = "sound_on";
        }
        else
        {
            soundButton.normalSprite = "sound_off";
        }
        if (PlayerPrefs.GetFloat("MusicVolume", 0.6f) == 0.6f)
        {
            musicButton.normalSprite = "music_on";
        }
        else
        {
            musicButton.normalSprite = "music_off";
        }
    }

    void Start()
    {
        // Hides the main UI when the HUD starts.
        SingletonMono<GUIManager>.instance.mainUI.gameObject.SetActive(false);
        // The label's own look, which every count ends with.
        coinColor = coinLabel.color;
        coinFontSize = coinLabel.fontSize;
    }

    /// <summary>
    /// Gives the coin icon's position in this transform's space divided by 100, the same factor
    /// ShowScoreIndicator multiplies by.
    /// </summary>
    public Vector3 GetPositionCoin()
    {
        return this.transform.InverseTransformPoint(coin.position) / 100;
    }

    public void EffectCoinPlus()
    {
        // A count still running is stopped, so only the new one changes the label.
        if (coinCount != null)
        {
            StopCoroutine(coinCount);
        }
        coinCount = StartCoroutine(EffectCoinPlusCoroutine());
    }

    /// <summary>
    /// Counts the label from its shown number up to DataManager.coin in steps of 5, spread over
    /// about 2 s. E.g. label 100 and coin 123: the difference is 23, so 4 steps of 0.5 s, showing
    /// 105, 110, 115, 120 and 123. If the coin total is not higher, the loop is skipped and only
    /// the reset below runs. The label must hold an integer.
    /// </summary>
    IEnumerator EffectCoinPlusCoroutine()
    {
        int step = 5;
        int curCoin = int.Parse(coinLabel.text);
        int stepCount = (SingletonMono<DataManager>.instance.coin - curCoin) / step;
        float timeStep = stepCount > 0 ? 2f / stepCount : 0f;

        if (SingletonMono<DataManager>.instance.coin - curCoin > 0)
        {            
            coinLabel.gameObject.GetComponent<TweenPosition>().enabled = true;
            coinLabel.color = Color.red;
            coinLabel.fontSize = coinFontSize + 2;
        }

        while (curCoin < SingletonMono<DataManager>.instance.coin)
        {
            if (curCoin + step < SingletonMono<DataManager>.instance.coin)
            {
                curCoin += step;
            }
            else
            {
                curCoin = SingletonMono<DataManager>.instance.coin;
            }

            coinLabel.text = curCoin.ToString();
            yield return new WaitForSeconds(timeStep);
        }

        // Puts back the tween start position, colour, font size and the exact coin total.
        coinLabel.gameObject.GetComponent<TweenPosition>().enabled = false;
        coinLabel.transform.localPosition = coinLabel.gameObject.GetComponent<TweenPosition>().from;
        coinLabel.color = coinColor;
        coinLabel.fontSize = coinFontSize;
        coinLabel.text = SingletonMono<DataManager>.instance.coin.ToString();       
    }

    /// <summary>
    /// Acts only while the control buttons are shown. It stops the in-game music, sets timeScale
    /// back to 1, hides the controls and marks the game over, then loads Home and returns to the
    /// level package view.
    /// </summary>
    public void OnButtonPause()
    {
        if (SingletonMono<DataManager>.instance.isInPlayingScene && !SingletonMono<GameManager>.instance.IsPlaying) {
            return;
        }
        if (pauseButton.GetComponent<MovableObject>().ShowingObject())
        {		
            SingletonMono<AudioManager>.instance.bgmIngame.Stop();
            SingletonMono<AudioManager>.instance.ButtonPlay();
            Time.timeScale = 1;
            OnControlButtonClick();
            SingletonMono<GameManager>.instance.gameState = GameState.GameOver;
            ViewManager.SwitchView(ViewIndex.EmptyView, delegate
            {
                TransitionManager.Instance.LoadScene("Home", true, delegate
                    {                    
                        SingletonMono<ViewManager>.instance.curView = ViewIndex.LevelPackageView;
						SingletonMono<GUIManager>.instance.PlayToHome();
                    });
            });
        }
    }

    /// <summary>
    /// Switches the effects volume between 1 and 0, and any other stored value becomes 1.
    /// </summary>
    public void OnButtonSound()
    {
        if (SingletonMono<DataManager>.instance.isInPlayingScene && !SingletonMono<GameManager>.instance.IsPlaying) {
            return;
        }
        if (!soundButton.gameObject.GetComponent<MovableObject>().ShowingObject())
        {
            return;
        }
        if (PlayerPrefs.GetFloat("FxVolume", 1f) == 1f)
        {
            PlayerPrefs.SetFloat("FxVolume", 0f);
            soundButton.normalSprite = "sound_off";
        }
        else
        {
            PlayerPrefs.SetFloat("FxVolume", 1f);
            soundButton.normalSprite = "sound_on";
        }
        SingletonMono<AudioManager>.instance.UpdateVolume();
        SingletonMono<AudioManager>.instance.ButtonPlay();
    }

    /// <summary>
    /// Switches the music volume between 0.6 and 0, and any other stored value becomes 0.6.
    /// </summary>
    public void OnButtonMusic()
    {
        if (SingletonMono<DataManager>.instance.isInPlayingScene && !SingletonMono<GameManager>.instance.IsPlaying) {
            return;
        }
        if (!musicButton.gameObject.GetComponent<MovableObject>().ShowingObject())
        {
            return;
        }
        if (PlayerPrefs.GetFloat("MusicVolume", 0.6f) == 0.6f)
        {
            PlayerPrefs.SetFloat("MusicVolume", 0f);
            musicButton.normalSprite = "music_off";
        }
        else
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.6f);
            musicButton.normalSprite = "music_on";
        }
        SingletonMono<AudioManager>.instance.UpdateVolume();
        SingletonMono<AudioManager>.instance.ButtonPlay();
    }

    public void OnMenuButtonClick()
    {
        OnControlButtonClick();
    }

    /// <summary>
    /// forceHide hides all three buttons whatever their state. Otherwise the pause button's
    /// visibility picks the action, and the sound sprites are refreshed before the buttons slide
    /// in.
    /// </summary>
    public void OnControlButtonClick(bool forceHide = false)
    {
        if (SingletonMono<DataManager>.instance.isInPlayingScene && !SingletonMono<GameManager>.instance.IsPlaying) {
            return;
        }
        if (forceHide || pauseButton.GetComponent<MovableObject>().ShowingObject())
        {
            soundButton.gameObject.GetComponent<MovableObject>().HideObject();
            musicButton.gameObject.GetComponent<MovableObject>().HideObject();
            pauseButton.GetComponent<MovableObject>().HideObject();
        }
        else
        {
            CheckSoundStatus();
            soundButton.gameObject.GetComponent<MovableObject>().ShowObject();
            musicButton.gameObject.GetComponent<MovableObject>().ShowObject();
            pauseButton.GetComponent<MovableObject>().ShowObject();
        }
    }

    public void ShowUserInfoBoard()
    {
        LifeBoard.GetComponent<MovableObject>().ShowObject();
        ScoreBoard.GetComponent<MovableObject>().ShowObject();
    }
}
