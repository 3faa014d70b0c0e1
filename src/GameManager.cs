/*
 * Runs one play session in the game scene. Awake may fetch ad settings and then sets up the
 * background, the character, the Playing state, the level caption and any tutorial dialog; Start
 * switches the music and may show a rating or invite prompt keyed on the level count. Public
 * methods such as ShowScoreIndicator, RemoveStar, CheckComplete and GameOver change the score
 * display, stars and end state. A win waits before opening the victory view, and a loss opens the
 * out-of-stars view at once. Timestamps and the move count persist in PlayerPrefs, and ShowAds
 * hooks finishAds onto the ads manager's close event, which finishAds then removes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using GameServices;

public class GameManager : SingletonMono<GameManager>
{
	/// <summary>
	/// True only while the state is Playing and the GUI loading indicator is not active in the
	/// hierarchy. InGame's buttons check it to ignore taps during loading or after the game has
	/// ended.
	/// </summary>
	public bool IsPlaying {
		get {
			return gameState == GameState.Playing && !SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy;
		}
	}
    public Board board;
    public CharacterAnimManager charAnims;
    public SkeletonAnimation defaultCharacterAnim;
    public GameState gameState;
    public Text scoreIndicatorText;
    public Text levelScore;

    public Text levelText;
    public Text expScoreText;
    public Transform starControl;
    public Transform menuControl;
    public SpriteRenderer mainbgRender;
    public GameObject bubbleRock;
    [HideInInspector]
    public bool useDefaultChar;
    [HideInInspector]
    public bool lockBoard;
    /// <summary>
    /// Holds the last value assigned through move. The getter reads PlayerPrefs, not this field.
    /// </summary>
    private int move_;
    /// <summary>
    /// Set by WinCo and never cleared here, so a second GameOver(true) on the same manager starts
    /// no second victory sequence.
    /// </summary>
    private bool showingVictoryView;
    public GameObject talkMesgBubble;
    public GameObject textEffect;
    /// <summary>
    /// The getter returns the stored move count, or 5 when no key exists. The setter clamps
    /// negatives to 0 (setting -2 stores 0), updates the move label and saves PlayerPrefs at once.
    /// </summary>
    public int move {
        get {
            return PlayerPrefs.GetInt(UniqueRuleGenerator.CURRENT_MOVE_KEY, 5);
        }

        set {
            move_ = Mathf.Max(value, 0);
            SingletonMono<GUIManager>.instance.inGameUI.moveLabel.text = move_.ToString();
            PlayerPrefs.SetInt(UniqueRuleGenerator.CURRENT_MOVE_KEY, move_);
            PlayerPrefs.Save();
        }
    }

	private void HideScoreIndicator()
	{
		scoreIndicatorText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows "+score" at a board position, floats it 40 local units up over 1 second, then iTween
	/// calls HideScoreIndicator by name on this object.
	/// </summary>
	public void ShowScoreIndicator(int scoreValue, Vector3 pos, int fontSize = 55)
	{
		// Scales the position to anchored UI units, so (1.2, -0.5, 0) becomes (120, -50, 0). This
		// happens before the call below, so the experience text starts at the same scaled point.
		pos *= 100;
		scoreIndicatorText.fontSize = fontSize;
		scoreIndicatorText.rectTransform.anchoredPosition = pos;
		scoreIndicatorText.text = "+" + scoreValue;
		scoreIndicatorText.gameObject.SetActive(true);
		Vector3 targetPos = scoreIndicatorText.rectTransform.localPosition;
		targetPos.y += 40;
		iTween.MoveTo(scoreIndicatorText.gameObject, iTween.Hash("position", targetPos,
			                                                         "islocal", true,
			                                                         "time", 1,
			                                                         "oncomplete", "HideScoreIndicator",
			                                                         "oncompletetarget", this.gameObject));
		ShowEXPScoreIndicator(scoreValue, pos);
	}

	/// <summary>
	/// The experience text flies to ExperienceManager's textPosition over 0.5 s. The score rides
	/// along as the completion parameter, so experience is credited only once the flight ends.
	/// </summary>
	public void ShowEXPScoreIndicator(int scoreValue, Vector3 pos)
	{	
		expScoreText.rectTransform.anchoredPosition = pos;
		expScoreText.text = "+" + scoreValue;
		expScoreText.gameObject.SetActive(true);
		iTween.MoveTo(expScoreText.gameObject, iTween.Hash("position", SingletonMono<ExperienceManager>.instance.textPosition,
			                                                     "islocal", true,
			                                                     "time", 0.5f,
			                                                     "oncomplete", "HideExpScoreText",
			                                                     "oncompleteparams", scoreValue,
			                                                     "oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// param is the boxed score passed through iTween, and it is read back with int.Parse on its
	/// string form. The animation plays before UpdateExp adds the value, and the text is then
	/// hidden.
	/// </summary>
	void HideExpScoreText(System.Object param)
	{
		int expValue = int.Parse(param.ToString());
		SingletonMono<ExperienceManager>.instance.PlayUpdateExpAnim();
		SingletonMono<ExperienceManager>.instance.UpdateExp(expValue);
		expScoreText.gameObject.SetActive(false);
	}

    /// <summary>
    /// Places the default character with a per-mechanic offset, y scaled by screenScale.
    /// MagicBubble also turns on the character's first child. localScale is multiplied rather than
    /// set, so each call, like the Classic/Tutorial branch of LoadMechanicBg, scales it again.
    /// </summary>
    public void ShowDefaultCharacter()
    {
        useDefaultChar = true;
        if (SingletonMono<DataManager>.instance.curMechanic == GameMechanic.MagicBubble)
        {
            defaultCharacterAnim.transform.GetChild(0).gameObject.SetActive(true);
            defaultCharacterAnim.transform.localPosition = new Vector3(0.7f, 3.45f * GUIManager.screenScale, 1);
        }
        else if (SingletonMono<DataManager>.instance.curMechanic == GameMechanic.PirateWitch)
        {
            defaultCharacterAnim.transform.localPosition = new Vector3(0.8f, 3.45f * GUIManager.screenScale, 1);
        }
        else
        {
            defaultCharacterAnim.transform.localPosition = new Vector3(0.7f, 3.4f * GUIManager.screenScale, 1f);
        }
        defaultCharacterAnim.gameObject.SetActive(true);
        defaultCharacterAnim.transform.localScale *= GUIManager.screenScale;
        charAnims.spineAnims = defaultCharacterAnim;
    }

    /// <summary>
    /// The ad-config check runs before Init, and both finish before the Start coroutine, so level
    /// setup is in place when the marketing dialog opens.
    /// </summary>
    private void Awake()
    {
        GetAdsConfig();
        Init();
    }

    /// <summary>
    /// Classic and Tutorial use the default character here, and MagicBubble turns on the rock
    /// object. The background prefab path is built from the mechanic name, so MagicBubble loads
    /// "Prefabs/MechanicBG/MagicBubble_bg".
    /// </summary>
    private void LoadMechanicBg()
    {
        if (SingletonMono<DataManager>.instance.curMechanic == GameMechanic.Classic ||
                SingletonMono<DataManager>.instance.curMechanic == GameMechanic.Tutorial)
        {
            defaultCharacterAnim.gameObject.SetActive(true);
            charAnims.spineAnims = defaultCharacterAnim;
            defaultCharacterAnim.transform.localScale *= GUIManager.screenScale;
            defaultCharacterAnim.transform.localPosition = new Vector3(0.7f, 3.4f * GUIManager.screenScale, 1);
        }

        if (SingletonMono<DataManager>.instance.curMechanic == GameMechanic.MagicBubble)
        {
            bubbleRock.SetActive(true);
        }

        // The loaded prefab and its SpriteRenderer are used directly. A prefab must exist for
        // every mechanic, and the null check below only skips a renderer that has no sprite.
        Sprite newSprite = Resources.Load<GameObject>("Prefabs/MechanicBG/" + SingletonMono<DataManager>.instance.curMechanic.ToString() + "_bg")
            .GetComponent<SpriteRenderer>().sprite;

        if (newSprite != null)
        {
            mainbgRender.sprite = newSprite;
        }

        // Stretches the background vertically, e.g. a screenScale of 1.2 gives a y scale of 1.22.
        mainbgRender.gameObject.transform.localScale = new Vector3(1, GUIManager.screenScale + 0.02f, 1);
    }

	/// <summary>
	/// Order matters: banner, background, state Playing, then the GUI switch to play. Tutorial
	/// zeroes the score and shows its prompt; every other mechanic resets its level data first.
	/// Random mode skips tutorials. Otherwise Classic shows one only on the three tutorial levels,
	/// and other mechanics only on level 1.
	/// </summary>
	private void Init()
	{
		ShowBannerAds(true);
		LoadMechanicBg();
		gameState = GameState.Playing;
		SingletonMono<GUIManager>.instance.HomeToPlay();
		if (SingletonMono<DataManager>.instance.curMechanic == GameMechanic.Tutorial) {
			SingletonMono<DataManager>.instance.score = 0;
			levelText.text = "Tutorial";
			ShowTryBasicTutorialDialog();
		} else {
			SingletonMono<DataManager>.instance.ResetLevelData(SingletonMono<DataManager>.instance.curMechanic);
			if (SingletonMono<DataManager>.instance.PlayingRandomMode) {
				levelText.text = "Random";
			} else  { 
				if (SingletonMono<DataManager>.instance.curMechanic == GameMechanic.Classic) {
					// This test uses curLevelChoose, while ShowMechanicTutorial picks its Classic
					// dialog by gameplayLevelCount. A dialog appears only when both match the same
					// constant; if they don't, just the controls are hidden.
					if (SingletonMono<DataManager>.instance.curLevelChoose == TutorialConst.LEVEL_SHOW_ICE_TUTORIAL || 
					    SingletonMono<DataManager>.instance.curLevelChoose == TutorialConst.LEVEL_SHOW_PORTAL_TUTORIAL ||
					    SingletonMono<DataManager>.instance.curLevelChoose == TutorialConst.LEVEL_SHOW_GLOBE_TUTORIAL) {
						ShowMechanicTutorial();
					}
				} else {
					if (SingletonMono<DataManager>.instance.curLevelChoose == 1) {
						ShowMechanicTutorial();
					}
				}
				// The caption uses gameplayLevelCount, not curLevelChoose, e.g. "Stage 12" in the
				// localized word for stage.
				levelText.text = LocalizationManager.StringForKey("Stage") + " " + SingletonMono<DataManager>.instance.gameplayLevelCount.ToString();
			}
		}
	}

    /// <summary>
    /// Starts the in-game music if it is not already playing and stops the menu music. ShowAdsEXP
    /// grows by the board size unless ads are removed or the level is a retry. It yields once,
    /// ending the coroutine a frame later.
    /// </summary>
    private IEnumerator Start()
    {
        if (!SingletonMono<AudioManager>.instance.bgmIngame.isPlaying)
        {
            SingletonMono<AudioManager>.instance.bgmIngame.Play();
        }
        SingletonMono<AudioManager>.instance.bgm.Stop();
        ShowMarketingDialog();

        if (!(SingletonMono<DataManager>.instance.RemoveAds) && !(SingletonMono<DataManager>.instance.retryLevel))
        {
            SingletonMono<DataManager>.instance.ShowAdsEXP += SingletonMono<DataManager>.instance.currentBoardSize;
        }
        yield return null;
    }

    /// <summary>
    /// Chooses by gameplayLevelCount. At the rating level, confirming logs a KPI and opens the
    /// store page. At the invite level, a logged-in user with no stored timestamp gets the invite
    /// view, and the timestamp is written. On other levels, a stored timestamp shows the view only
    /// when CheckIfShowInviteFriendsDialog reports the wait has passed. With no timestamp, the view
    /// shows on any level past the invite level.
    /// </summary>
    void ShowMarketingDialog()
    {
        switch (SingletonMono<DataManager>.instance.gameplayLevelCount)
        {
        case GameConfig.LEVEL_SHOW_RATE_US_DIALOG:
            DialogManager.Show(DialogIndex.RateUsDialog, new ConfirmationKDialogParam(
                LocalizationManager.StringForKey("Rate us on Appstore?"),
                string.Empty,
                false,
                () => {
                    SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.RateUsOnAppstore.ToString());
                    Application.OpenURL("https://itunes.apple.com/us/app/sugar-land-sudoku-quest/idYOUR_APP_ID?ls=1&mt=8");
                }));
            break;
        case GameConfig.LEVEL_SHOW_INVITE_FRIEND_DIALOG:
            if (SingletonMono<UserManager>.instance.UserLoggedin)
            {
                if (!PlayerPrefs.HasKey("SHOW_INVITE_FRIENDS_TIME_IN_DAY_KEY"))
                {
                    // Called here for its side effect of writing the first timestamp; with no key
                    // it always returns true.
                    CheckIfShowInviteFriendsDialog();
                    ViewManager.SwitchView(ViewIndex.InviteFriendView);
                }                
            }
            break;
        default:
            if (SingletonMono<UserManager>.instance.UserLoggedin)
            {
                if (PlayerPrefs.HasKey("SHOW_INVITE_FRIENDS_TIME_IN_DAY_KEY"))
                {
                    if (CheckIfShowInviteFriendsDialog())
                    {
                        ViewManager.SwitchView(ViewIndex.InviteFriendView);
                    }
                }
                else
                {
                    if (SingletonMono<DataManager>.instance.gameplayLevelCount > GameConfig.LEVEL_SHOW_INVITE_FRIEND_DIALOG)
                    {
                        CheckIfShowInviteFriendsDialog();
                        ViewManager.SwitchView(ViewIndex.InviteFriendView);
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// The last-shown time is kept as a number string. If it is empty, the current time is stored
    /// and true returned. Otherwise the gap is divided by 3600 to get hours; e.g. a gap of 90000
    /// gives 25 hours, which passes a 24-hour setting, restamps and returns true. A stored value
    /// that is not a number makes double.Parse throw.
    /// </summary>
    public bool CheckIfShowInviteFriendsDialog()
    {
        string currentTimeInStr = PlayerPrefs.GetString("SHOW_INVITE_FRIENDS_TIME_IN_DAY_KEY", string.Empty);
        double currentTime = TimerManager.DateToTimeStamp(System.DateTime.Now);
        if (currentTimeInStr.Length == 0)
        {
            PlayerPrefs.SetString("SHOW_INVITE_FRIENDS_TIME_IN_DAY_KEY", currentTime.ToString());
            PlayerPrefs.Save();
            return true;
        }
        else
        {
            double oldTime = double.Parse(currentTimeInStr);
            double timeSpan = currentTime - oldTime;
            double hourSpan = 60 * 60 * 1;
            if ((timeSpan / hourSpan) > GameConfig.TIME_TO_SHOW_INVITE_FRIEND_DIALOG)
            {
                PlayerPrefs.SetString("SHOW_INVITE_FRIENDS_TIME_IN_DAY_KEY", currentTime.ToString());
                PlayerPrefs.Save();
                return true;
            }
        }
        return false;
    }

    void ShowTryBasicTutorialDialog()
    {
        DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Easy, right? Let’s see if you can do that again!")));
    }

    /// <summary>
    /// Hides the banner and menu before any dialog, and nothing here shows them again. Classic with
    /// rewatched shows the basic rule; without it, the dialog depends on gameplayLevelCount, and
    /// other levels show nothing. Tutorial has no case, so only the controls are hidden.
    /// </summary>
    public void ShowMechanicTutorial(bool rewatched = false)
    {
        HideUIControls();

        switch (SingletonMono<DataManager>.instance.curMechanic)
        {
        case GameMechanic.Classic:
            if (rewatched)
            {
                DialogManager.Show(DialogIndex.BasicTutorial, new BasicOKDialogParam(LocalizationManager.StringForKey("Unique candies each row. No repeating candy on any row.")));
            }
            else
            {
                if (SingletonMono<DataManager>.instance.gameplayLevelCount == TutorialConst.LEVEL_SHOW_ICE_TUTORIAL)
                {
                    DialogManager.Show(DialogIndex.IceCubeTutorialDialog, new BasicOKDialogParam(LocalizationManager.StringForKey("The number on each ice cube indicates how many moves left till it melts.")));
                }
                else if (SingletonMono<DataManager>.instance.gameplayLevelCount == TutorialConst.LEVEL_SHOW_PORTAL_TUTORIAL)
                {
                    DialogManager.Show(DialogIndex.PortalTutorialDialog, new BasicOKDialogParam(LocalizationManager.StringForKey("Place a candy inside the portal to duplicate it.")));
                }
                else if (SingletonMono<DataManager>.instance.gameplayLevelCount == TutorialConst.LEVEL_SHOW_GLOBE_TUTORIAL)
                {
                    DialogManager.Show(DialogIndex.MagicGlobeTutorialDialog, new BasicOKDialogParam(LocalizationManager.StringForKey("Magic globes indicate the position of a particular candy on the table.")));
                }
            }
            break;
        case GameMechanic.SweetTooth:
            DialogManager.Show(DialogIndex.SweetToothTutorialDialog, new BasicOKDialogParam(LocalizationManager.StringForKey("Samael’s favourite candy is some where in highlighted area.")));
            break;
        case GameMechanic.MagicBubble:
            DialogManager.Show(DialogIndex.BubbleWizardTutorialDialog, new BasicOKDialogParam(LocalizationManager.StringForKey("Only one of these bubbles holds the correct candy inside.")));
            break;
        case GameMechanic.PirateWitch:
            DialogManager.Show(DialogIndex.PirateWitchTutorialDialog, new BasicOKDialogParam(LocalizationManager.StringForKey("Black Hat can give you hint about the location of her treasure")));
            break;
        case GameMechanic.MagicGlobe:
            DialogManager.Show(DialogIndex.MagicGlobeTutorialDialog, new BasicOKDialogParam(LocalizationManager.StringForKey("Magic globes indicate the position of a particular candy on the table.")));
            break;
        case GameMechanic.SlotWheel:
            DialogManager.Show(DialogIndex.SlotWheelTutorialDialog, new BasicOKDialogParam(LocalizationManager.StringForKey("Get Cosmo candies he is craving for!")));
            break;
        }
    }

	/// <summary>
	/// Logs the KPI at once, then after 4 s pauses the in-game music, plays the win sound and shows
	/// the finish dialog.
	/// </summary>
	IEnumerator ShowFinishTutorialDialog ()
	{		
        SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.FinishBasicTutorial.ToString());
        yield return new WaitForSeconds(4f);
		SingletonMono<AudioManager>.instance.bgmIngame.Pause();
		SingletonMono<AudioManager>.instance.win.Play();

		DialogManager.Show(DialogIndex.TutorialFinish, new BasicOKDialogParam(LocalizationManager.StringForKey("Congratulation, you have finished tutorial!")));
	}

    public void ShowNotCorrectMessage()
    {
        DialogManager.Show(DialogIndex.TutorialOK, new TutorialOKDialogParam(LocalizationManager.StringForKey("No repeating candy on any column, row or close group.")));
    }

    /// <summary>
    /// The level counts as solved when TileManager's list of wrong tiles is empty. Tutorial goes to
    /// the finish dialog, and every other mechanic goes to GameOver(true). Nothing guards the
    /// tutorial path, so each solved check starts another finish coroutine.
    /// </summary>
    public void CheckComplete()
    {
        var status = SingletonMono<TileManager>.instance.listFoodNotCorrect.Count;
        if (status == 0)
        {
            if (SingletonMono<DataManager>.instance.curMechanic == GameMechanic.Tutorial)
            {
				// Won tutorial level				
				StartCoroutine(ShowFinishTutorialDialog());
			} else {
                GameOver(true);
            }
        }
    }

    /// <summary>
    /// Setting GameOver first makes IsPlaying false, so InGame's buttons ignore input from here on.
    /// A win runs at most once per manager, and a loss has no such guard.
    /// </summary>
    public void GameOver(bool isWin)
    {
        gameState = GameState.GameOver;
        if (isWin)
        {
            if (!showingVictoryView)
            {
				StartCoroutine(WinCo());
			}
        }
        else
        {
            StartCoroutine(GameOverCo());
        }
    }

    /// <summary>
    /// Pauses the in-game music, plays the game-over sound and opens the out-of-stars view, then
    /// resumes the music after 3 s.
    /// </summary>
    IEnumerator GameOverCo()
    {
        SingletonMono<AudioManager>.instance.bgmIngame.Pause();
        SingletonMono<AudioManager>.instance.gameOver.Play();
        ViewManager.SwitchView(ViewIndex.OutOfStarView);
        yield return new WaitForSeconds(3);
        SingletonMono<AudioManager>.instance.bgmIngame.Play();
    }

    /// <summary>
    /// The flag is set before the first yield, so calls arriving during the waits are blocked. The
    /// KPI name joins the prefix, level and mechanic, e.g. "GamePass12_MagicBubble". After 4 s the
    /// victory view opens, and the music resumes 3 s later.
    /// </summary>
    IEnumerator WinCo()
    {
        showingVictoryView = true;
        SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.GamePass.ToString() + SingletonMono<DataManager>.instance.gameplayLevelCount.ToString() + "_" + SingletonMono<DataManager>.instance.curMechanic.ToString());
		yield return new WaitForSeconds(4f);
        SingletonMono<AudioManager>.instance.bgmIngame.Pause();
        SingletonMono<AudioManager>.instance.win.Play();
        ViewManager.SwitchView(ViewIndex.VictoryView);
        yield return new WaitForSeconds(3);
        SingletonMono<AudioManager>.instance.bgmIngame.Play();

    }

    public void CharacterAnimRight()
    {
        SingletonMono<CharacterAnimManager>.instance.SpineStateRight();
    }

    public void CharacterAnimWrong()
    {
        SingletonMono<CharacterAnimManager>.instance.SpineStateWrong();
        SingletonMono<ControlBarManager>.instance.ShowWrongAnimation();
    }

    /// <summary>
    /// Same timestamp scheme as the invite check, with a fixed threshold above 23 hours. A gap of
    /// 23.5 hours returns true and restamps; 22 hours returns false.
    /// </summary>
    public bool CheckIfGetAdsConfig()
    {
		// to get config first time launch game
		string currentTimeInStr = PlayerPrefs.GetString("GET_ADS_CONFIG_TIME_SPAN_KEY", string.Empty);
        double currentTime = TimerManager.DateToTimeStamp(System.DateTime.Now);
        if (currentTimeInStr.Length == 0)
        {
            PlayerPrefs.SetString("GET_ADS_CONFIG_TIME_SPAN_KEY", currentTime.ToString());
            PlayerPrefs.Save();
            return true;
        }
        else
        {
            double oldTime = double.Parse(currentTimeInStr);
            double timeSpan = currentTime - oldTime;
            double hourSpan = 60 * 60 * 1;
            if ((timeSpan / hourSpan) > 23)
            {
                PlayerPrefs.SetString("GET_ADS_CONFIG_TIME_SPAN_KEY", currentTime.ToString());
                PlayerPrefs.Save();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The timestamp is written by the check even when the connection test then fails, so no fetch
    /// is tried again until the next 23-hour window.
    /// </summary>
    void GetAdsConfig()
    {
        if ((CheckIfGetAdsConfig()) && (ServiceUtils.CheckInternetConnectionWithoutAlert(false)))
        {
            GameService service = new GameService();
            StartCoroutine(service.GetAdsConfigMethod(null));
        }
    }

    /// <summary>
    /// With RemoveAds set, this returns early, so neither show nor hide reaches the banner.
    /// </summary>
    public void ShowBannerAds(bool show = true)
    {
        if (SingletonMono<DataManager>.instance.RemoveAds)
        {
            return;
        }
        if (show)
        {
            GeneralAdsManager.instance.ShowBannerAds();
        }
        else
        {
            GeneralAdsManager.instance.HideBannerAds();
        }
    }

    /// <summary>
    /// A retry sets the interval to 1 and always shows an ad. Otherwise the interval is 5 below
    /// level 50 and 3 from 50 on, and an ad shows only when nextLevel is set and the level divides
    /// evenly: level 45 shows (45 % 5 == 0), level 52 does not (52 % 3 == 1). The interval is
    /// written to a static GameConfig field, which other code can also read.
    /// </summary>
    void ShowAds()
    {
        if (SingletonMono<DataManager>.instance.RemoveAds)
        {
            return;
        }

        if (SingletonMono<DataManager>.instance.retryLevel)
        {
            GameConfig.LEVEL_NUMBER_TO_SHOW_ADS = 1;
            // Subscribed before ShowAds so the close event can reach finishAds.
            GeneralAdsManager.instance.OnUserCloseAds += finishAds;
            GeneralAdsManager.instance.ShowAds();
        }
        else
        {
            if (SingletonMono<DataManager>.instance.curLevelChoose < 50)
            {
                GameConfig.LEVEL_NUMBER_TO_SHOW_ADS = 5;
            }
            else
            {
                GameConfig.LEVEL_NUMBER_TO_SHOW_ADS = 3;
            }
            if ((SingletonMono<DataManager>.instance.nextLevel) && (SingletonMono<DataManager>.instance.curLevelChoose % GameConfig.LEVEL_NUMBER_TO_SHOW_ADS == 0))
            {
                Debug.LogError("Show add new ba com");
                GeneralAdsManager.instance.OnUserCloseAds += finishAds;
                GeneralAdsManager.instance.ShowAds();
            }
        }
    }

    /// <summary>
    /// Removes itself from the close event, so it runs once per subscribed ad. Only levels 51 to 59
    /// get the remove-ads offer. Confirming it sets the state to Pause and opens the shop.
    /// </summary>
    public void finishAds()
    {
		Debug.LogError ("-----------> finish show ads");
        GeneralAdsManager.instance.OnUserCloseAds -= finishAds;
        if ((SingletonMono<DataManager>.instance.curLevelChoose > 50) && (SingletonMono<DataManager>.instance.curLevelChoose < 60))
        {
            DialogManager.Show(DialogIndex.RemoveAdSuggestionDialog, new ConfirmationKDialogParam(
                LocalizationManager.StringForKey("Remove Ads?"),
                "OK",
                false,
                () => {
                    SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.UnlockAdsDialogClickOk.ToString());
                    SingletonMono<GameManager>.instance.gameState = GameState.Pause;
                    ViewManager.SwitchView(ViewIndex.ShopView);
                }));
        }
    }

    /// <summary>
    /// CancelInvoke drops any pending hide, so the newest message always stays up a full 3 s. The
    /// text goes to the Text component on the bubble's first child.
    /// </summary>
    public void ShowTextMessage(string text)
    {
        CancelInvoke("HideTextMessage");
        talkMesgBubble.transform.GetChild(0).GetComponent<Text>().text = text;
        talkMesgBubble.SetActive(true);
        Invoke("HideTextMessage", 3f);
    }

    public void HideTextMessage()
    {
        talkMesgBubble.SetActive(false);
    }

    /// <summary>
    /// Spawns the prefab stored under textType at (0, 1.5, 0) and grows it from zero to 1.1 scale
    /// over 0.7 s. HideTextEffect waits those same 0.7 s before moving it.
    /// </summary>
    public void ShowTextEffect(string textType, float moveTime = 0.4f)
    {
        GameObject textPref = SingletonMono<DataManager>.instance.dicTextEffect[textType];
       
        GameObject newPopup = Instantiate<GameObject>(textPref);
        newPopup.transform.position = new Vector3(0, 1.5f, 0);
        newPopup.transform.localScale = Vector3.zero;
        iTween.ScaleTo(newPopup, iTween.Hash("scale", 1.1f * Vector3.one, "time", 0.7f, "easeType", iTween.EaseType.easeOutBounce));
        StartCoroutine(HideTextEffect(newPopup, moveTime));
    }

    /// <summary>
    /// Raises the popup 2 world units over moveTime, then destroys it, so each popup removes
    /// itself.
    /// </summary>
    public IEnumerator HideTextEffect(GameObject target, float moveTime)
    {
        yield return new WaitForSeconds(0.7f);
        Vector3 canvasPos = target.transform.position;
        canvasPos.y += 2;
        iTween.MoveTo(target, iTween.Hash("position", canvasPos,
            "islocal", false,
            "time", moveTime,
            "easeType", iTween.EaseType.linear));
        yield return new WaitForSeconds(moveTime);
        Destroy(target);
    }

    /// <summary>
    /// Subtracts stars, then turns on overlay children 3 to 5 by the count left: 2 shows child 5, 1
    /// shows 4 and 5, 0 shows all three. E.g. from 3 stars, RemoveStar(2) leaves 1 and shows
    /// children 4 and 5. Any other result changes no child.
    /// </summary>
    public void RemoveStar(int star = 1)
    {
        SingletonMono<DataManager>.instance.storyLevelStarNum -= star;
        switch (SingletonMono<DataManager>.instance.storyLevelStarNum)
        {
        case 0:
            {
                starControl.GetChild(3).gameObject.SetActive(true);
                starControl.GetChild(4).gameObject.SetActive(true);
                starControl.GetChild(5).gameObject.SetActive(true);
                break;
            }
        case 1:
            {
                starControl.GetChild(4).gameObject.SetActive(true);
                starControl.GetChild(5).gameObject.SetActive(true);
                break;
            }
        case 2:
            {
                starControl.GetChild(5).gameObject.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Paired with HideUIControls: the banner follows the menu's visibility, unless ads are
    /// removed.
    /// </summary>
    public void ShowUIControls()
    {
        ShowBannerAds();
        menuControl.gameObject.SetActive(true);
    }

    public void HideUIControls()
    {
        ShowBannerAds(false);
        menuControl.gameObject.SetActive(false);
    }
}
