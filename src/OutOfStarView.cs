/*
 * Game-over screen shown when all stars are lost, offering replay or a return home. WalkedIn marks
 * the game over, slides the panel down from 1000 units above, and fills the title and message when
 * the slide ends. Replay logs a retry event; when ads may show and the level is past
 * GameConfig.LEVEL_NOT_SHOW_ADS, it shows an ad whose close event triggers RetryLevel, and
 * otherwise it retries at once.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class OutOfStarView : View {

    public Text title;
    public Text gameoverMsg;
    
    public void OnButtonReplay()
    {
    	// The event name joins mechanic, retry tag and level, e.g. Classic_RetryLevel12.
    	SingletonMono<KPIManager>.instance.CallLogAction(
		SingletonMono<DataManager>.instance.curMechanic.ToString() + "_" +
		KPIElement.RetryLevel.ToString () + 
		SingletonMono<DataManager>.instance.curLevelChoose.ToString()
		);

    	SingletonMono<DataManager>.instance.retryLevel = true;
        if(GeneralAdsManager.instance.CanShowAds()
            && SingletonMono<DataManager>.instance.gameplayLevelCount > GameConfig.LEVEL_NOT_SHOW_ADS)
        {
			ShowAds(true);
        }
        else
        {
           RetryLevel();
        }
    }
    
    public void OnButtonHome()
    {
        SingletonMono<AudioManager>.instance.bgmIngame.Stop();
        SingletonMono<AudioManager>.instance.ButtonPlay ();
        // Restores normal time before leaving in case the game was paused.
        Time.timeScale = 1;
		SingletonMono<GUIManager>.instance.inGameUI.GetComponent<InGame>().OnControlButtonClick(true);
        SingletonMono<GameManager>.instance.gameState = GameState.GameOver;
        
        // Order matters: the empty view comes first, then the Home scene load, and only after that
        // the level package view.
        ViewManager.SwitchView(ViewIndex.EmptyView, () => {
                                        TransitionManager.Instance.LoadScene("Home", true, () => {
                                        SingletonMono<GUIManager>.instance.PlayToHome();
                                        ViewManager.SwitchView(ViewIndex.LevelPackageView);
						});
					}); //show back then load home scene
    }

    void RetryLevel()
    {
        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        ViewManager.SwitchView(ViewIndex.EmptyView, () => {
					// Reloads whichever scene is currently loaded.
					TransitionManager.Instance.LoadScene(Application.loadedLevelName, true);
        });
    }

    public override void WalkedIn()
    {
        this.gameObject.SetActive(true);
        SetupCanvasCamera();
        
        SingletonMono<GameManager>.instance.HideUIControls();
        
        SingletonMono<GameManager>.instance.gameState = GameState.GameOver;
        
        
        iTween.MoveFrom(this.gameObject, iTween.Hash("x", 0, "y", 1000, "islocal", true, "time", WalkInEffect(), "oncomplete","OnFinishWalkedIn", "oncompletetarget", this.gameObject));
    }
    
    void OnFinishWalkedIn()
    {
     
                
        if(SingletonMono<DataManager>.instance.PlayingRandomMode)
        {
            title.text = "Random";
            
        }
        else
        {
            title.text = LocalizationManager.StringForKey("Stage") + " " + SingletonMono<DataManager>.instance.curLevelChoose.ToString();
        }
        
		gameoverMsg.text = LocalizationManager.StringForKey("You have lost all 3 stars");
    }

    void SetupCanvasCamera()
    {
        Camera cam = GameObject.Find("UICamera").GetComponent<Camera>();
        Transform unityNewUI = this.transform.FindChild("Content").FindChild("UnityNewUI");
        unityNewUI.GetComponent<Canvas>().worldCamera = cam;
    }
        
	void ShowAds(bool retry = false)
	{
		// Players who removed ads retry directly.
		if(SingletonMono<DataManager>.instance.RemoveAds)
		{
			RetryLevel();
			return;
		}

        // finishAds unsubscribes itself, so the handler runs once per ad and does not pile up
        // across replays.
        GeneralAdsManager.instance.OnUserCloseAds += finishAds;
        GeneralAdsManager.instance.ShowAds();
	}

	
	public void finishAds()
	{
	    Debug.LogError("-----------> finish show ads");
	    
	    GeneralAdsManager.instance.OnUserCloseAds -= finishAds;
	    
	    RetryLevel();
	}

}
