/*
 * Shows the level-up screen with the player's new all-time and daily ranks, then leads on to the
 * ranking view. WalkedIn activates only the ranks above zero, and when one of them is zero the
 * shown row is moved to y = -60. Both buttons set levelUpShowRanking before switching, so
 * RankingView knows it was reached from a level-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpCongratsView : View
{
	public GameObject DailyRanking;
	public GameObject AllTimeRanking;
	
		public override void WalkedIn()
	{
		this.gameObject.SetActive(true);
        SetupCanvasCamera();
		
		// Cleared on entry; only the buttons below set it again.
		SingletonMono<DataManager>.instance.levelUpShowRanking = false;
		
		
		bool disableAnchorY = false;
		// A zero rank is not shown, so the other row is placed at a fixed height instead of its
		// usual slot.
		if(SingletonMono<DataManager>.instance.allTimeLevelUp == 0 || SingletonMono<DataManager>.instance.dailyLevelUp == 0)
		{
			disableAnchorY = true;
		}
		
		if(SingletonMono<DataManager>.instance.allTimeLevelUp > 0)
		{
			AllTimeRanking.SetActive(true);
			// Child 1 of each ranking row holds the number text.
			AllTimeRanking.transform.GetChild(1).GetComponent<Text>().text = SingletonMono<DataManager>.instance.allTimeLevelUp.ToString();
			
			if(disableAnchorY)
			{
				Vector2 anchor = AllTimeRanking.GetComponent<RectTransform>().anchoredPosition;
				anchor.y = -60;
				AllTimeRanking.GetComponent<RectTransform>().anchoredPosition = anchor;
			}
			
			
		}
		
		
		if(SingletonMono<DataManager>.instance.dailyLevelUp > 0)
		{
			DailyRanking.SetActive(true);
			DailyRanking.transform.GetChild(1).GetComponent<Text>().text = SingletonMono<DataManager>.instance.dailyLevelUp.ToString();
			
			if(disableAnchorY)
			{
				Vector2 anchor = DailyRanking.GetComponent<RectTransform>().anchoredPosition;
				anchor.y = -60;
				DailyRanking.GetComponent<RectTransform>().anchoredPosition = anchor;
			}
		}
		
	}

	public override void WalkedOut()
	{
	}

	
	public void OnNextButtonClick()
	{
		SingletonMono<DataManager>.instance.retryLevel = false;
        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        SingletonMono<AudioManager>.instance.ButtonPlay();
		SingletonMono<DataManager>.instance.levelUpShowRanking = true;
		ViewManager.SwitchView(ViewIndex.RankingView);
	}
	
	public void OnTournamentButtonClick()
	{
        SingletonMono<AudioManager>.instance.ButtonPlay();
		SingletonMono<DataManager>.instance.levelUpShowRanking = true;
		ViewManager.SwitchView(ViewIndex.RankingView);	
	}
	

    void SetupCanvasCamera()
    {
        // Points the canvas under Content/UnityNewUI at the scene object named UICamera so the UI
        // renders through that camera.
        Camera cam = GameObject.Find("UICamera").GetComponent<Camera>();
        Transform unityNewUI = this.transform.FindChild("Content").FindChild("UnityNewUI");
        unityNewUI.GetComponent<Canvas>().worldCamera = cam;
    }
}
