/*
 * Runs the in-game menu's tutorial, tournament, back/menu and sound and music buttons. Most
 * handlers return at once when DataManager reports the playing scene while GameManager says play
 * is not active, so those clicks do nothing then. The sound and music handlers flip a PlayerPrefs
 * volume between its "on" value and zero, swap the button sprite, then ask AudioManager to reapply
 * volume and play the click. CheckSoundStatus only sets the sprites from the stored values and
 * writes no preferences.
 */
using UnityEngine;
using GameServices;

public class InGameMenuManager : MonoBehaviour
{
    public Sprite soundOn, soundOff, musicOn, musicOff;
    public GameObject btnMusic, btnSound, btnBack, btnMenu, btnContainerBG, btnTutorial;

	void Start ()
    {
        // Checked once at start, so the tutorial button's visibility follows the mode active when
        // this component starts.
        if (DataManager.instance.PlayingRandomMode)
            btnTutorial.SetActive(false);
	}

    public void OnTutorialButtonClick()
    {
        // The click sound plays before the guard, so it is heard even when the guard then ignores
        // the click.
        AudioManager.instance.ButtonPlay();
        if (DataManager.instance.isInPlayingScene == true && GameManager.instance.IsPlaying == false)
            return;

        GameManager.instance.ShowMechanicTutorial(true);
    }

    public void OnTournamentButtonClick()
    {
        AudioManager.instance.ButtonPlay();
        if (DataManager.instance.isInPlayingScene == true && GameManager.instance.IsPlaying == false)
            return;
        // The ranking view opens only with a loaded profile. Otherwise a dialog offers a Facebook
        // login, and its callback only starts the login without opening the ranking afterwards.
        if (UserManager.PlayerProfile != null)
        {
            KPIManager.instance.CallLogAction(KPIElement.EnterTournamentInGame.ToString());
            ViewManager.SwitchView(ViewIndex.RankingView);
        }
        else
        {
            DialogManager.Show(DialogIndex.LoginFacebookDialog, new LoginFacebookDialogParam(LocalizationManager.StringForKey("Login Facebook to enter Tournament"), FacebookAction.Login, () =>
            {
                UserManager.instance.LoginFacebook();
            }));
        }
    }

    public void OnMenuButtonClick()
    {
        // Menu and back share one path, including the guard.
        OnBackButtonClick();
    }

    public void OnBackButtonClick()
    {
        if (DataManager.instance.isInPlayingScene == true && GameManager.instance.IsPlaying == false)
            return;
        // Music stops and Time.timeScale is set back to 1 before leaving, because timeScale is
        // global and would otherwise carry a changed value such as 0 into the Home scene. The game
        // state is set to GameOver before the load begins.
        AudioManager.instance.bgmIngame.Stop();
        AudioManager.instance.ButtonPlay();
        Time.timeScale = 1f;
        GameManager.instance.gameState = GameState.GameOver;
        // The callback puts the GUI back into its home state and then shows the level package
        // view.
        TransitionManager.Instance.LoadScene("Home", true, () =>
        {
            GUIManager.instance.PlayToHome();
            ViewManager.SwitchView(ViewIndex.LevelPackageView);
        });
    }

    public void OnButtonSound()
    {
        if (DataManager.instance.isInPlayingScene == true && GameManager.instance.IsPlaying == false)
            return;

        // The toggle is ignored unless the button's MovableObject reports ShowingObject as true.
        if (!this.btnSound.gameObject.GetComponent<MovableObject>().ShowingObject())
            return;

        // Only a stored value of exactly 1 counts as on. Any other value, for example 0.5, counts
        // as off, so the click sets it to 1.
        if (PlayerPrefs.GetFloat("FxVolume", 1f) == 1f)
        {
            this.btnSound.GetComponent<UnityEngine.UI.Button>().image.sprite = soundOff;
            PlayerPrefs.SetFloat("FxVolume", 0f);
        }
        else
        {
            this.btnSound.GetComponent<UnityEngine.UI.Button>().image.sprite = soundOn;
            PlayerPrefs.SetFloat("FxVolume", 1f);
        }

        AudioManager.instance.UpdateVolume();
        AudioManager.instance.ButtonPlay();
    }

    public void OnButtonMusic()
    {
        if (DataManager.instance.isInPlayingScene == true && GameManager.instance.IsPlaying == false)
            return;

        if (!this.btnMusic.gameObject.GetComponent<MovableObject>().ShowingObject())
            return;

        // Exactly 0.6 counts as on, and a missing key also reads as 0.6, so the first click turns
        // music off. A stored 0 or any other value is set back to 0.6.
        if (PlayerPrefs.GetFloat("MusicVolume", 0.6f) == 0.6f)
        {
            this.btnMusic.GetComponent<UnityEngine.UI.Button>().image.sprite = musicOff;
            PlayerPrefs.SetFloat("MusicVolume", 0f);
        }
        else
        {
            this.btnMusic.GetComponent<UnityEngine.UI.Button>().image.sprite = musicOn;
            PlayerPrefs.SetFloat("MusicVolume", 0.6f);
        }

        AudioManager.instance.UpdateVolume();
        AudioManager.instance.ButtonPlay();
    }

    /// <summary>
    /// Uses the same equality tests as the toggles, so each sprite shows the state that the next
    /// click will flip.
    /// </summary>
    private void CheckSoundStatus()
    {
        if (PlayerPrefs.GetFloat("FxVolume", 1f) == 1f)
        {
            this.btnSound.GetComponent<UnityEngine.UI.Button>().image.sprite = soundOn;
        }
        else
        {
            this.btnSound.GetComponent<UnityEngine.UI.Button>().image.sprite = soundOff;
        }

        if (PlayerPrefs.GetFloat("MusicVolume", 0.6f) == 0.6f)
        {
            this.btnMusic.GetComponent<UnityEngine.UI.Button>().image.sprite = musicOn;
        }
        else
        {
            this.btnMusic.GetComponent<UnityEngine.UI.Button>().image.sprite = musicOff;
        }
    }

} // end IngameMenuManager
