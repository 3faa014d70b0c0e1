/*
 * Leaderboard screen that fetches the experience ranking and fills the all-time list. Inside the
 * play scene it pauses the game and hides the banner ad on entry, and undoes both on exit.
 * levelUpShowRanking, set by the level-up screen, decides whether the next button shows and
 * whether closing returns to the game or goes home.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RankingView : View
{
	public LeaderBoardScrollView allTimeScrollView;
	public LeaderBoardScrollView dailyScrollView;

	public GameObject btnNext;

	#region override function
	public override void WalkedIn ()
	{
		base.WalkedIn();
		if(SingletonMono<DataManager>.instance.isInPlayingScene)
		{
			SingletonMono<GameManager>.instance.gameState = GameState.Pause;
			
			if(SingletonMono<DataManager>.instance.levelUpShowRanking)
			{
				btnNext.SetActive(true);
			}
			SingletonMono<GameManager>.instance.ShowBannerAds(false);
		}
	    
        // Without a connection the lists stay as they were and no loading indicator shows.
        if (GameServices.ServiceUtils.CheckInternetConnection())
        {
        	GameService gameService = new GameService();
        	SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);
           	// The callback hides the loading indicator first, so it clears even when no data came
           	// back.
           	this.StartCoroutine(gameService.GetExperienceRankingMethod(
           	(list1, list2) =>
           	{
           			SingletonMono<GUIManager>.instance.HideLoadingIndicator();
           			if(list1 == null){return;}
           			// The first list is the all-time ranking; a null first list leaves the view
           			// unchanged.
           			List<RankingInfo> listAllTime = (List<RankingInfo>)list1;
           			
           			allTimeScrollView.ShowScrollViewWithData(listAllTime);
           	}
           	));
        }
	}
	
	public override void WalkedOut ()
	{
		if(SingletonMono<DataManager>.instance.isInPlayingScene)
		{
			SingletonMono<DataManager>.instance.levelUpShowRanking = false;
			SingletonMono<GameManager>.instance.gameState = GameState.Playing;
			SingletonMono<GameManager>.instance.ShowBannerAds(true);
		}
		
		// Slides out to the left.
		iTween.MoveTo (this.gameObject, iTween.Hash ("y", 0, "x", -1000, "islocal", true, "time", WalkOutEffect ()));
	}
	#endregion

	#region touch button function
	public void OnNextButtonClick ()
	{
        SingletonMono<AudioManager>.instance.ButtonPlay();
		
		// Random mode prepares its own next level; otherwise the next level is set up behind the
		// empty view before Play reloads.
		if(SingletonMono<DataManager>.instance.PlayingRandomMode)
		{
			SingletonMono<DataManager>.instance.SetupLevelForRandomMode();
		}
		else
		{
		    
			ViewManager.SwitchView(ViewIndex.EmptyView, () => { 
											SingletonMono<DataManager>.instance.SetupNextLevelForCurrentMechanic();
											
											TransitionManager.Instance.LoadScene("Play", true);
											});
		}
	}

	public void OnCloseButtonClick ()
	{
		// Ignored while the loading indicator or a dialog is showing.
		if(SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy || SingletonMono<DialogManager>.instance.isHaveDialog())
        {
            return;
        }
		
		SingletonMono<AudioManager>.instance.ButtonPlay();
		if(SingletonMono<DataManager>.instance.isInPlayingScene)
		{
			// When not reached from a level-up, closing just returns to the game; after a
			// level-up, closing ends the run and loads Home.
			if(!SingletonMono<DataManager>.instance.levelUpShowRanking)
			{
				ViewManager.SwitchView(ViewIndex.EmptyView);
			}
			else
			{
				SingletonMono<AudioManager>.instance.bgmIngame.Stop ();
		        Time.timeScale = 1;
				SingletonMono<GameManager>.instance.gameState = GameState.GameOver;
				
				SingletonMono<DataManager>.instance.levelUpShowRanking = false;
				
				TransitionManager.Instance.LoadScene("Home", true, () => {
                           SingletonMono<GUIManager>.instance.PlayToHome();
						   ViewManager.SwitchView(ViewIndex.LevelPackageView);
				});
			}
		}
		else
		{
			// Outside the play scene, returns to whichever view opened the ranking.
			ViewManager.SwitchToPreviousView();
		}
	}
	#endregion

	#region others function
	void GoToNextLevel ()
	{
		SingletonMono<DataManager>.instance.retryLevel = false;
		SingletonMono<AudioManager>.instance.ButtonPlay();
		if(SingletonMono<DataManager>.instance.PlayingRandomMode)
		{
			SingletonMono<DataManager>.instance.SetupLevelForRandomMode();
		}
		else
		{
			ViewManager.SwitchView(ViewIndex.EmptyView, () => { 
											// The next level is the current number plus one, and
											// its board and mechanic records are looked up by that
											// new number, e.g. 12 becomes 13.
											SingletonMono<DataManager>.instance.curLevelChoose++;
											SingletonMono<DataManager>.instance.curLevelRecord = ConfigManager.configMap.GetConfigBoardRecordByID(SingletonMono<DataManager>.instance.curLevelChoose);
											SingletonMono<DataManager>.instance.curLevelMechanicRecord = ConfigManager.configMechanic.GetConfigMechanicByID(SingletonMono<DataManager>.instance.curLevelChoose);
											TransitionManager.Instance.LoadScene("Play", true);
											});
		}
		

	} 
	#endregion
}
