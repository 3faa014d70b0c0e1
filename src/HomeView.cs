/*
 * Drives the home screen's buttons: play, new game, a collapsible row of secondary buttons, a
 * settings panel with sound and music toggles, and a social login button whose sprite follows the
 * login state. Most handlers first return if a dialog is open or the loading indicator is showing,
 * then play the click sound. Two flags tie the handlers together: showingMoreButton gates the
 * secondary buttons, and showingSettingsDetail gates the two volume toggles, so settings open only
 * while the row is shown, and collapsing the row also closes settings. Login and logout results
 * arrive through events on the user manager; handlers subscribe before the call starts and detach
 * when the result comes in or when the view is destroyed. WalkedIn makes sure configuration is
 * loaded, sets the social button sprite, and shows the login dialog while the data manager's
 * AlreadyShowFBDialog flag is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeView : View
{
    // button references
    public GameObject btnMenu;
    public GameObject btnMoregame;
    public GameObject btnSetting;
    public GameObject btnHowtoplay;
    public GameObject btnShop;
    public GameObject btnRanking;
    public GameObject btnMusic;
    public GameObject btnSound;
    public GameObject bgSettings;
    public GameObject btnPlay;
    public GameObject btnContinue;
    public GameObject btnNewGame;
    public GameObject btnFB;

    /// <summary>
    /// True while the secondary buttons are shown; their handlers do nothing while it is false. It
    /// starts true, so the first menu click collapses the row.
    /// </summary>
    bool showingMoreButton = true;
    /// <summary>
    /// True while the sound and music toggles are open; OnButtonSound and OnButtonMusic return at
    /// once while it is false.
    /// </summary>
    bool showingSettingsDetail = false;

    public override void Setup(ViewParams viewParams)
    {
        base.Setup(viewParams);
    }

    public void OnPlayButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog() || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }
      
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // Scale relative to the standard aspect, less a small margin: a screen aspect equal to
        // GameConfig.STANDARD_SCREEN_RATIO gives 1 - 0.02 = 0.98. It is stored in the static field
        // before the level package view opens.
        GUIManager.screenScale = SingletonMono<GUIManager>.instance.screenAspect / GameConfig.STANDARD_SCREEN_RATIO - 0.02f;
        ViewManager.SwitchView(ViewIndex.LevelPackageView);
    }


    public void OnNewGameButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog() || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // Saved level data is cleared first, so the Play scene loads without it.
        SingletonMono<DataManager>.instance.RemoveLevelData();
        // The view switches to the empty view first, and the Play scene loads only in the switch's
        // completion callback.
        ViewManager.SwitchView(ViewIndex.EmptyView, delegate
        {
            TransitionManager.Instance.LoadScene("Play", true, null);
        });
    }

    public void OnMenuButtonClick()
    {
        // Here the click sound plays before the loading check and there is no dialog check, so the
        // menu still toggles while a dialog is open.
        SingletonMono<AudioManager>.instance.ButtonPlay();

        if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }

        if (showingMoreButton)
        {
            // Collapsing the row also closes the settings toggles without animation, so they never
            // stay open with the settings button hidden.
            HideSettingsDetail();
            btnMoregame.GetComponent<MovableObject>().HideObject();
            btnSetting.GetComponent<MovableObject>().HideObject();
            btnHowtoplay.GetComponent<MovableObject>().HideObject();
            btnShop.GetComponent<MovableObject>().HideObject();
            btnRanking.GetComponent<MovableObject>().HideObject();
            showingMoreButton = false;
        }
        else
        {
            btnMoregame.GetComponent<MovableObject>().ShowObject();
            btnSetting.GetComponent<MovableObject>().ShowObject();
            btnHowtoplay.GetComponent<MovableObject>().ShowObject();
            btnShop.GetComponent<MovableObject>().ShowObject();
            btnRanking.GetComponent<MovableObject>().ShowObject();
            showingMoreButton = true;
        }
    }

    public void OnMoreGameButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog() || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }
        SingletonMono<AudioManager>.instance.ButtonPlay();

        // While the row is collapsed the click sound still plays, but nothing else happens.
        if (showingMoreButton == false)
        {
            return;
        }

        // The click is logged before the external page opens.
        SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.MoreGame.ToString());
        Application.OpenURL("http://www.moregames.example");
    }

    public void OnSettingsButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog() || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }
        SingletonMono<AudioManager>.instance.ButtonPlay();

        if (showingMoreButton == false)
        {
            return;
        }

        // Closing animates both toggles out and hides the background. Opening first reactivates
        // the toggles, because HideSettingsDetail deactivates them, then refreshes their sprites
        // from the saved volumes before animating them in.
        if (showingSettingsDetail)
        {
            showingSettingsDetail = false;
            btnSound.GetComponent<MovableObject>().HideObject();
            btnMusic.GetComponent<MovableObject>().HideObject();
            bgSettings.SetActive(showingSettingsDetail);
        }
        else
        {
            btnMusic.SetActive(true);
            btnSound.SetActive(true);
            showingSettingsDetail = true;
            CheckSoundStatus();
            btnSound.GetComponent<MovableObject>().ShowObject();
            btnMusic.GetComponent<MovableObject>().ShowObject();
            bgSettings.SetActive(showingSettingsDetail);
        }
    }

    public void OnChangeLanguageButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog() || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }
        SingletonMono<AudioManager>.instance.ButtonPlay();

        if (showingMoreButton == false)
        {
            return;
        }
        
        ViewManager.SwitchView(ViewIndex.ChangeLanguageView);
        SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.OpenChangeLanguageView.ToString());
    }

    public void OnShopButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog() || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }
        SingletonMono<AudioManager>.instance.ButtonPlay();

        if (showingMoreButton == false)
        {
            return;
        }

        ViewManager.SwitchView(ViewIndex.ShopView);
        SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.Shop.ToString());
    }

    public void OnRankingButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog() || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }

        // Here the row check comes before the click sound, so a click while the row is collapsed
        // stays silent.
        if(showingMoreButton == false) {
            return;
        }

        SingletonMono<AudioManager>.instance.ButtonPlay();

        ViewManager.SwitchView(ViewIndex.RankingView);
        SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.LeaderBoard.ToString());
    }

    public void OnButtonSound()
    {
        if (showingSettingsDetail == false)
        {
            return;
        }

        // Fx counts as on only at exactly 1, the default when unset; any other saved value counts
        // as off, so a click from, say, 0.5 sets it to 1 and shows the on sprite.
        if (PlayerPrefs.GetFloat("FxVolume", 1f) == 1)
        {
            PlayerPrefs.SetFloat("FxVolume", 0);
            btnSound.GetComponent<UIButton>().normalSprite = "sound_off";
        }
        else
        {
            PlayerPrefs.SetFloat("FxVolume", 1);
            btnSound.GetComponent<UIButton>().normalSprite = "sound_on";
        }
        // UpdateVolume runs after the new value is saved and before the click sound, so the click
        // plays after the change.
        SingletonMono<AudioManager>.instance.UpdateVolume();
        SingletonMono<AudioManager>.instance.ButtonPlay();
    }

    public void OnButtonMusic()
    {

        if (showingSettingsDetail == false)
        {
            return;
        }

        // Music counts as on only at exactly 0.6, the default when unset; this handler only ever
        // writes 0 or 0.6, so it flips between those two.
        if (PlayerPrefs.GetFloat("MusicVolume", 0.6f) == 0.6f)
        {
            PlayerPrefs.SetFloat("MusicVolume", 0);
            btnMusic.GetComponent<UIButton>().normalSprite = "music_off";
        }
        else
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.6f);
            btnMusic.GetComponent<UIButton>().normalSprite = "music_on";
        }
        SingletonMono<AudioManager>.instance.UpdateVolume();
        SingletonMono<AudioManager>.instance.ButtonPlay();
    }


    /// <summary>
    /// Closes the toggles without animation and deactivates them, so OnSettingsButtonClick must
    /// reactivate them before showing them again.
    /// </summary>
    void HideSettingsDetail()
    {
        bgSettings.SetActive(false);
        showingSettingsDetail = false;
        btnMusic.GetComponent<MovableObject>().HideObjectWithoutEffect();
        btnSound.GetComponent<MovableObject>().HideObjectWithoutEffect();
        btnMusic.SetActive(false);
        btnSound.SetActive(false);
    }


    public void OnFacebookButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog() || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }
        SingletonMono<AudioManager>.instance.ButtonPlay();

        // Logged in starts a logout, otherwise a login; in both cases the completion handler is
        // added before the call, so a result raised during the call still reaches it.
        if (SingletonMono<UserManager>.instance.UserLoggedin == true)
        {
            // logout
            SingletonMono<UserManager>.instance.OnUserManagerLogoutCompleted+=new UserManager.ManageUserHandler(LogoutCompleted);
            SingletonMono<UserManager>.instance.LogoutFacebook();
        }
        else
        {
            // login
            SingletonMono<UserManager>.instance.OnUserManagerLoginCompleted+=new UserManager.ManageUserHandler(LoginCompleted);
            SingletonMono<UserManager>.instance.LoginFacebook();
        }
    }

    /// <summary>
    /// Removes itself first so a later login event does not run this again; a completion that never
    /// arrives leaves the handler attached until this copy of the view is destroyed.
    /// </summary>
    public void LoginCompleted()
    {
        SingletonMono<UserManager>.instance.OnUserManagerLoginCompleted-=new UserManager.ManageUserHandler(LoginCompleted);
        btnFB.GetComponent<UIButton>().normalSprite = "btn_logout_fb_1";
    }


    /// <summary>
    /// Detaches itself the same way as LoginCompleted, then sets the sprite back to the login
    /// image.
    /// </summary>
    public void LogoutCompleted()
    {
        SingletonMono<UserManager>.instance.OnUserManagerLogoutCompleted-=new UserManager.ManageUserHandler(LogoutCompleted);
        btnFB.GetComponent<UIButton>().normalSprite = "btn_login_fb_1";
    }

    /// <summary>
    /// The logout image shows only when online, the user manager reports logged in, and PlayerPrefs
    /// holds LOGIN_USER_ID_KEY; each other case shows the login image.
    /// </summary>
    public void ToogleFacebookButton()
    {
        if (GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert(false))
        {
            if (SingletonMono<UserManager>.instance.UserLoggedin == true)
            {
                if (!PlayerPrefs.HasKey("LOGIN_USER_ID_KEY"))
                {
                    btnFB.GetComponent<UIButton>().normalSprite = "btn_login_fb_1";
                }
                else
                {
                    btnFB.GetComponent<UIButton>().normalSprite = "btn_logout_fb_1";
                }
            }
            else
            {
                btnFB.GetComponent<UIButton>().normalSprite = "btn_login_fb_1";
            }
        }
        else
        {
            btnFB.GetComponent<UIButton>().normalSprite = "btn_login_fb_1";
        }
        
    }

    // Setup the view before display it on the screen
    public override void WalkedIn()
    {
        // Configuration is loaded on entry if the map is still null.
        if (ConfigManager.configMap == null)
        {
            Singleton<ConfigManager>.instance.Init();
        }
        gameObject.SetActive(true);
        // toogle fb button
        ToogleFacebookButton();
        OnFinishWalkedIn();
    }

    /// <summary>
    /// The flag is set before the dialog opens, so the dialog appears only once whether or not the
    /// user logs in; its confirm callback subscribes LoginCompleted and starts the login, as the
    /// button does.
    /// </summary>
    void OnFinishWalkedIn()
    {
        if (!SingletonMono<DataManager>.instance.AlreadyShowFBDialog)
        {
            SingletonMono<DataManager>.instance.AlreadyShowFBDialog = true;
            DialogManager.Show(DialogIndex.LoginFacebookDialog, 
                new LoginFacebookDialogParam(LocalizationManager.StringForKey("-Save data across all devices,-Play with friends,-Enable social features"), 
                    FacebookAction.Login, 
                    delegate {
                        SingletonMono<UserManager>.instance.OnUserManagerLoginCompleted+=new UserManager.ManageUserHandler(LoginCompleted);
                        SingletonMono<UserManager>.instance.LoginFacebook();
                    }));
        }
    }

    public override void WalkedOut()
    {
    }

    /// <summary>
    /// A login or logout that failed leaves its handler attached; it goes with this copy of the
    /// view, so a later result reaches only the copy shown then.
    /// </summary>
    void OnDestroy()
    {
        // At quit the manager can be destroyed first, and then there is nothing to detach from.
        if (SingletonMono<UserManager>.instance == null)
        {
            return;
        }
        // Removing a delegate that is not attached leaves the event unchanged, so both lines are
        // harmless when nothing is pending.
        SingletonMono<UserManager>.instance.OnUserManagerLoginCompleted-=new UserManager.ManageUserHandler(LoginCompleted);
        SingletonMono<UserManager>.instance.OnUserManagerLogoutCompleted-=new UserManager.ManageUserHandler(LogoutCompleted);
    }

    /// <summary>
    /// Uses the same exact-value rules as the toggles: fx is on only at 1, music only at 0.6.
    /// </summary>
    void CheckSoundStatus()
    {
        if (PlayerPrefs.GetFloat("FxVolume", 1f) == 1)
        {
            btnSound.GetComponent<UIButton>().normalSprite = "sound_on";
        }
        else
        {
            btnSound.GetComponent<UIButton>().normalSprite = "sound_off";                
        }

        if (PlayerPrefs.GetFloat("MusicVolume", 0.6f) == 0.6f)
        {
            btnMusic.GetComponent<UIButton>().normalSprite = "music_on";
        }
        else
        {
            btnMusic.GetComponent<UIButton>().normalSprite = "music_off";
        }
    }
}
