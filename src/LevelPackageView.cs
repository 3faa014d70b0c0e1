/*
 * View for the level-pack screen. Each button handler does nothing while a dialog is open;
 * otherwise it logs a KPI action and switches views or shows a dialog. WalkedIn and WalkedOut
 * slide the screen in from the right and out to the left over 0.25 s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameServices;

public class LevelPackageView : View
{
	public Text txtAllStars;
	
	public void OnCloseButtonClick ()
	{
		// Close also ignores clicks while the loading indicator is active, and it resets the
		// default view to the home view before switching.
		if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy || SingletonMono<DialogManager>.instance.isHaveDialog()) return;
		
		SingletonMono<AudioManager>.instance.ButtonPlay();
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		ViewManager.defaultView = ViewIndex.HomeView;
		ViewManager.SwitchView (ViewIndex.HomeView);
	}
	
	public void OnTutorialButtonClick ()
	{
		if (SingletonMono<DialogManager>.instance.isHaveDialog()) return;
		
		SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.WatchBasicTutorial.ToString());
		
		SingletonMono<AudioManager>.instance.ButtonPlay();
        DialogManager.Show(DialogIndex.BasicTutorial, new BasicOKDialogParam(LocalizationManager.StringForKey("Unique candies each row. No repeating candy on any row.")));
	}
	
	public void OnShopButtonClick ()
	{
		if (SingletonMono<DialogManager>.instance.isHaveDialog ()) return;
		
		SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.Shop.ToString());
        
		ViewManager.SwitchView (ViewIndex.ShopView);
	}
	
	public void OnTournamentButtonClick ()
	{
		if (SingletonMono<DialogManager>.instance.isHaveDialog()) return;
		
		// Entering the tournament needs a player profile; without one, a login dialog is shown
		// whose callback starts the login on UserManager.
		if ( UserManager.PlayerProfile != null)
		{
			SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.EnterTournament.ToString());
			ViewManager.SwitchView (ViewIndex.RankingView);
		}
		else
		{
			DialogManager.Show (DialogIndex.LoginFacebookDialog, new LoginFacebookDialogParam (LocalizationManager.StringForKey ("Login Facebook to enter Tournament"), FacebookAction.Login, 
			                                                                                   delegate {
				SingletonMono<UserManager>.instance.LoginFacebook ();
			}));
		}
	}

	public override void WalkedIn() 
	{
		gameObject.SetActive(true);

		// Each entry records this screen as ViewManager's default view and refreshes the
		// total-star text.
		ViewManager.defaultView = ViewIndex.LevelPackageView;
		txtAllStars.text = SingletonMono<DataManager>.instance.TotalStars.ToString();
		// MoveFrom starts at local x 2000 and animates back to the current position.
		iTween.MoveFrom(gameObject, iTween.Hash("y", 0, "x", 2000, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.linear));
	}
	
	public override void WalkedOut()
	{
		iTween.MoveTo(gameObject, iTween.Hash("y", 0, "x", -2000, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// Shows the loading indicator after 0.5 s and hides it one second later.
	/// </summary>
	IEnumerator ShowLoadingLevel ()
	{
		yield return new WaitForSeconds (0.5f);
		SingletonMono<GUIManager>.instance.ShowLoadingIndicator (true);
		yield return new WaitForSeconds (1f);
		SingletonMono<GUIManager>.instance.HideLoadingIndicator ();
	}
}
