/*
 * Game-over panel: shows score and best score and counts down 10 seconds, after which it returns
 * to the Home scene. Refill, watch-ad, invite and share clear shouldBackHome and stop the
 * countdown. A finished ad adds 5 moves when fewer than 5 remain, and a gem refill spends 5 gems
 * for at least 5 moves. When a player profile exists, the ad reward is first sent to the server,
 * and UpdateLifeFinished resumes play. Every path back into play goes through BackToGamePlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameServices;


public class GameOver : View {

    public UILabel CountLabel;
    public UILabel ScoreLabel;
    public UILabel BestLabel;

    public GameObject btnFreeAds;
    public GameObject btnInviteFriends;
    public GameObject btnRefill;

    private bool shouldBackHome = true;
    private Coroutine countDownRoutine;

    public void finishAds() {
        // Unsubscribes itself so one ad close gives the reward once.
        GeneralAdsManager.instance.OnUserCloseAds -= finishAds;
        Debug.LogError("gameover finish ads");
        bool updatingLife = false;
        // Moves are added only when fewer than 5 remain: 3 moves become 8, while 6 moves stay 6.
        if (SingletonMono<GameManager>.instance.move < 5) {
            SingletonMono<GameManager>.instance.move += 5;

            if (UserManager.PlayerProfile != null) {
                SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);
                GameService gameService = new GameService();
                gameService.UpdateLifeMethodsCompleted += UpdateLifeFinished;
                StartCoroutine(gameService.UpdateLife(5));
                updatingLife = true;
            }
        }
        // This counter is what CheckToShowButtons compares against 99999.
        int adsClickCount = PlayerPrefs.GetInt("CLICK_ADS_COUNT_KEY", 0);
        adsClickCount++;
        PlayerPrefs.SetInt("CLICK_ADS_COUNT_KEY", adsClickCount);
        PlayerPrefs.Save();

        // Without a server update (no profile, or no moves given) play resumes at once; otherwise
        // UpdateLifeFinished resumes it.
        if (!updatingLife) {
            BackToGamePlay();
        }
    }

    private void StopCountDown() {
        // Clearing the label also hides the countdown text when no coroutine was running.
        if (countDownRoutine != null) {
            StopCoroutine(countDownRoutine);
            countDownRoutine = null;
        }
        CountLabel.text = string.Empty;
    }
    public void OnButtonReplay() {
        string modePrefix = SingletonMono<DataManager>.instance.PlayingRandomMode?KPIElement.PlayRandomMode.ToString():string.Empty;
        // The KPI name joins the optional random-mode prefix, the mechanic, "_", the retry tag and
        // the level number.
        SingletonMono<KPIManager>.instance.CallLogAction(modePrefix + SingletonMono<DataManager>.instance.curMechanic.ToString() + "_" + KPIElement.RetryLevel.ToString() + SingletonMono<DataManager>.instance.curLevelChoose.ToString());
        StopCountDown();
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // The view switches to EmptyView first; the current scene is reloaded only in that
        // switch's callback.
        ViewManager.SwitchView(ViewIndex.EmptyView, delegate() {
            TransitionManager.Instance.LoadScene(Application.loadedLevelName,true,null);
        });
    }

    public void OnButtonHome() {
        StopCountDown();
        SingletonMono<AudioManager>.instance.bgmIngame.Stop();
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // Restores normal time before leaving, in case play was paused.
        Time.timeScale = 1;
        SingletonMono<GUIManager>.instance.inGameUI.GetComponent<InGame>().OnControlButtonClick(true);
        SingletonMono<GameManager>.instance.gameState = GameState.GameOver;
        ViewManager.SwitchView(ViewIndex.EmptyView, delegate()
        {
            // LevelPackageView is opened only after the Home scene has loaded.
            TransitionManager.Instance.LoadScene("Home", true, delegate()
            {
                ViewManager.SwitchView(ViewIndex.LevelPackageView);
                SingletonMono<GUIManager>.instance.PlayToHome();
            });
        });
    }

    public void OnRefillButtonClick() {
        shouldBackHome = false;
        StopCountDown();

        if (!ServiceUtils.CheckInternetConnection(false))
            return;

        int currentGemCount = SingletonMono<UserManager>.instance.GemCount;
        // Fewer than 5 gems sends the player to the shop; without a profile the 5 gems are spent
        // locally straight away.
        if (currentGemCount < 5) {
            ViewManager.SwitchView(ViewIndex.ShopView);
        }
        else if (UserManager.PlayerProfile != null) {
            SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);
        }
        else {
            UpdateGemCompleted(string.Empty);
        }
    }

    public void OnOpenAdsButtonClick() {
        shouldBackHome = false;
        StopCountDown();

        if (!ServiceUtils.CheckInternetConnection(false))
            return;

        Debug.Log("starting to check ads...");
        // finishAds runs when the user closes the ad and unsubscribes itself there.
        GeneralAdsManager.instance.OnUserCloseAds += finishAds;
        GeneralAdsManager.instance.ShowAds();

    }

    public void OnInviteFriendClick() {
        shouldBackHome = false;
        StopCountDown();

        if (!ServiceUtils.CheckInternetConnection(true))
            return;

        ViewManager.SwitchView(ViewIndex.InviteFriendView);
    }

    public void OnShareFBButtonClick() {
        shouldBackHome = false;
        StopCountDown();

        SingletonMono<UserManager>.instance.ShareFB();

    }

    IEnumerator CountDown() {
        // Counts 10 one-second ticks and then returns home; a cleared shouldBackHome ends the loop
        // early without returning home.
        int countNumber = 10;

        CountLabel.text = "Continue " + countNumber + " ?";
        while (countNumber > 0) {
            yield return new WaitForSeconds(1);
            if (shouldBackHome) {
                countNumber--;
                CountLabel.text = "Continue " + countNumber + " ?";
            }
            else
                break;
        }

        // Reaches 0 only after all 10 ticks ran uninterrupted.
        if (countNumber == 0) {
            OnButtonHome();
        }
        yield return null;
    }

    public override void WalkedIn() {
        
        // Reset on each entry, so an earlier button press does not stop this new countdown.
        shouldBackHome = true;
        
        gameObject.SetActive(true);
        SingletonMono<GameManager>.instance.gameState = GameState.GameOver;
        CheckToShowButtons();
        DisplayScore();
        // The countdown starts only when the slide-in tween calls FinishedWalkedIn on this object.
        iTween.MoveFrom(gameObject,
        iTween.Hash("x", 0, "y", 1000, "islocal", true, "time", WalkInEffect(), "oncomplete", "FinishedWalkedIn", "oncompletetarget", gameObject));
        
    }

    void FinishedWalkedIn() {
        countDownRoutine = StartCoroutine(CountDown());
    }

    public override void WalkedOut() {
    }

    void DisplayScore() {
        // The best score is raised to the current score before both labels are set.
        if (SingletonMono<DataManager>.instance.bestScore < Singleton<UniqueRuleGenerator>.instance.CurrentScore) {
            SingletonMono<DataManager>.instance.bestScore = Singleton<UniqueRuleGenerator>.instance.CurrentScore;
        }
        BestLabel.text = SingletonMono<DataManager>.instance.bestScore.ToString();
        ScoreLabel.text = Singleton<UniqueRuleGenerator>.instance.CurrentScore.ToString();
    }

    void CheckToShowButtons() {
        int continueGameAds = PlayerPrefs.GetInt("CLICK_ADS_COUNT_KEY", 0);

        string removeAdsStatus = PlayerPrefs.GetString("REMOVE_ADS_KEY", "false");

        bool canShowAds = GeneralAdsManager.instance.CanShowAds();
        // The ad button needs available ads, ads not removed and fewer than 99999 ad continues;
        // otherwise it hides and the invite button shows while fewer than 100 invite clicks are
        // stored.
        if ((canShowAds) && (removeAdsStatus == "false")&&(continueGameAds < 99999)) {
            btnFreeAds.SetActive(true);
        }
        else {
            btnFreeAds.SetActive(false);
            int countClickInviteFriend = PlayerPrefs.GetInt("CLICK_INVITE_COUNT_KEY", 0);
            if (countClickInviteFriend < 100) {
                btnInviteFriends.SetActive(true);
            }
            else {
                btnInviteFriends.SetActive(false);
            }
        }
    }

    void BackToGamePlay() {
        // The timer is reset only when the player has at least 5 moves.
        if (SingletonMono<GameManager>.instance.move >= 5) {
            SingletonMono<TimerManager>.instance.ResetTimer();
        }
        SingletonMono<GameManager>.instance.gameState = GameState.Playing;
        ViewManager.SwitchView(ViewIndex.EmptyView);
    }

    public void UpdateGemCompleted(object obj) {
        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        int gemCount = SingletonMono<UserManager>.instance.GemCount;
        // Assumes at least 5 gems, which OnRefillButtonClick checked before calling.
        gemCount -= 5;
        SingletonMono<GUIManager>.instance.inGameUI.coinLabel.text = gemCount.ToString();
        SingletonMono<UserManager>.instance.GemCount = gemCount;
        // Moves are raised to at least 5: 2 becomes 5, while 7 stays 7.
        SingletonMono<GameManager>.instance.move = Mathf.Max(SingletonMono<GameManager>.instance.move, 5); ;
        BackToGamePlay();
    }

    public void UpdateLifeFinished(object obj) {
        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        BackToGamePlay();
    }
}
