using System;
using UnityEngine;
#if UNITY_IOS
using UnityEngine.iOS;
#endif

using GoogleMobileAds.Api;

public class EAdManager : MonoBehaviour
{

	private BannerView bannerView;
	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardBasedVideo;
	private bool bannerLoaded, interLoaded, rewardLoaded;

	public void PrepareEad (Action<bool> callback = null)
	{
		EAdController eController = new EAdController ();
		eController.CallRefreshAdsInfo (this, delegate(System.Object o) {
			if ((o.ToString ()).Equals ("no need")) {
				if (callback != null)
					callback (true);
			} else {
				if ((o.ToString ()).Equals ("error") || (o as AdResponse).ErrorCode != 0) {
					Debug.Log ("Error" + ((o as AdResponse) != null ? (o as AdResponse).Message : string.Empty));

					if (callback != null)
						callback (false);
				} else {
					PrintAdsResponst (o);
					print (o);

					if (callback != null)
						callback (true);
				}
			}
		});
	}

	private void PrintAdsResponst (System.Object o)
	{
		AdResponse result = o as AdResponse;
		Debug.Log ("Error=" + result.ErrorCode);
		Debug.Log ("Message=" + result.Message);
		foreach (var item in result.Ads) {
			Debug.Log ("platform=" + item.platform);
			Debug.Log ("type=" + item.type);
			Debug.Log ("provider=" + item.provider);
			Debug.Log ("Key=" + item.key);
		}
	
	}

	#region Banner ADs 

	//Check if Banner Ad is loaded
	public bool hasBannerAd ()
	{
		return bannerLoaded;
	}

	// Show Banner Ads. If banner is not requested yet, request it
	public void ShowBanner ()
	{
		if (bannerView == null) {
			RequestBanner ();
		} else {
			if (bannerLoaded) {
				bannerView.Show ();
			} else {
				bannerView.LoadAd (createAdRequest ());
			}
		}
	}

	public void HideBanner ()
	{
		if (bannerView != null) {
			bannerView.Hide ();
		}
	}
	#endregion

	#region Interstitial and Reward Based

	public bool hasAd ()
	{
		return (interstitial != null && interstitial.IsLoaded ()) || (rewardBasedVideo != null && rewardBasedVideo.IsLoaded ());
	}

	public void ShowAds (bool showInter, Action<bool> callback = null)
	{
		bool isAdActive = false;
		if (hasAd ()) {
			if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded ()) {
				rewardBasedVideo.Show ();
				isAdActive = true;
				PrintKPI ("Admod rewards Ad Showed");
				SingletonMono<KPIManager>.instance.CallLogAction (KPIElement.AdmodShowedRewards.ToString ());
			} else if (interstitial.IsLoaded () && showInter) {
				interstitial.Show ();
				isAdActive = true;
				PrintKPI ("Admod showInterstitial Ad Showed");
				SingletonMono<KPIManager>.instance.CallLogAction (KPIElement.AdmodShowedInterstitial.ToString ());
			} 
		}

		if (callback != null)
			callback (isAdActive);
	}

	#endregion

	#region Initial

	// Request Banner Ads
	public void RequestBanner ()
	{
		string admodBannerAds = EAdController.GetAdmodBannerKey ();
		bannerView = new BannerView (admodBannerAds, AdSize.Banner, AdPosition.Bottom);
		bannerView.OnAdLoaded += HandleAdLoaded;
		bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
		bannerView.OnAdOpening += HandleAdOpened;
		bannerView.OnAdClosed += HandleAdClosed;
		bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
		bannerView.LoadAd(createAdRequest());
	}

	public void StartRequestInterstitial ()
	{
		if (interstitial == null) {
			string admodInterAds = EAdController.GetAdmodVideoKey ();
			interstitial = new InterstitialAd (admodInterAds);
			interstitial.OnAdLoaded += HandleInterstitialLoaded;
			interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
			interstitial.OnAdOpening += HandleInterstitialOpened;
			interstitial.OnAdClosed += HandleInterstitialClosed;
			interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
			interstitial.LoadAd (createAdRequest ());
		}
	}

	// Request Interstitial Ads
	public void RequestInterstitial ()
	{
		string admodInterAds = EAdController.GetAdmodVideoKey ();
		if (interstitial != null) {
			interstitial.Destroy ();
		}
		interstitial = new InterstitialAd (admodInterAds);
		interstitial.OnAdLoaded += HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.OnAdOpening += HandleInterstitialOpened;
		interstitial.OnAdClosed += HandleInterstitialClosed;
		interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
		interstitial.LoadAd (createAdRequest());
	}

	private AdRequest createAdRequest ()
	{
		return new AdRequest.Builder ().Build ();
	}

	// Request Reward Based Video Ad
	public void RequestRewardBasedVideo ()
	{
		string admodRewardsAds = EAdController.GetAdmodRewardKey ();
		// The video is one shared object: its handlers are added on the first request only.
		if (rewardBasedVideo == null) {
			rewardBasedVideo = RewardBasedVideoAd.Instance;
			rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
		}
		rewardBasedVideo.LoadAd (createAdRequest(), admodRewardsAds);
	}
	#endregion

	#region Banner callback handlers

	public virtual void HandleAdLoaded (object sender, EventArgs args)
	{
		bannerLoaded = true;
		MonoBehaviour.print ("HandleAdLoaded event received.");
	}

	public virtual void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		
		MonoBehaviour.print ("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public virtual void HandleAdOpened (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdOpened event received");
	}

	void HandleAdClosing (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdClosing event received");

	}

	public virtual void HandleAdClosed (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdClosed event received");
	}

	public void HandleAdLeftApplication (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdLeftApplication event received");
	}

	#endregion

	#region Interstitial callback handlers

	public virtual void HandleInterstitialLoaded (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleInterstitialLoaded event received.");
	}

	public virtual void HandleInterstitialFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{	
		MonoBehaviour.print ("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}

	public void HandleInterstitialOpened (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleInterstitialOpened event received");
	}

	void HandleInterstitialClosing (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleInterstitialClosing event received");
	}

	public virtual void HandleInterstitialClosed (object sender, EventArgs args)
	{	
		MonoBehaviour.print ("HandleInterstitialClosed event received");
	}

	public void HandleInterstitialLeftApplication (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleInterstitialLeftApplication event received");
	}

	#endregion

	#region RewardBasedVideo

	public virtual void HandleRewardBasedVideoLoaded (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleRewardBasedVideoLoaded event received.");
	}

	public virtual void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print (

			"HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
	}

	public void HandleRewardBasedVideoOpened (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleRewardBasedVideoOpened event received");
	}

	public void HandleRewardBasedVideoStarted (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleRewardBasedVideoStarted event received");
	}


	public virtual void HandleRewardBasedVideoClosed (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleRewardBasedVideoClosed event received");
	}

	//Callback after finish show reward ads
	public virtual void HandleRewardBasedVideoRewarded (object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		MonoBehaviour.print (
			"HandleRewardBasedVideoRewarded event received for "
		+ amount.ToString () + " " + type);
		print(sender);
		print(args);
	}

	public void HandleRewardBasedVideoLeftApplication (object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleRewardBasedVideoLeftApplication event received");
	}

	#endregion

	#region KPI
	public void PrintKPI (string message)
	{
		Debug.Log (message);
	}

	#endregion

}
