/*
 * Extends EAdManager with connectivity checks before every ad action. Preparation initializes
 * AppLovin and the base ad setup, then requests an interstitial, plus a banner when asked. When an
 * ad closes, it raises OnUserCloseAds and requests the next ad of the same kind.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GeneralAdsManager : EAdManager
{
	public static GeneralAdsManager instance;
	
	public delegate void FinishAdsHandler();
	public event FinishAdsHandler OnUserCloseAds;
	
	
    /// <summary>
    /// Without internet access it returns at once and sets up nothing.
    /// </summary>
    void Prepare(bool _showBanner = false)
    {
        if (!GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert())
        {
            Debug.LogError("internet probem, can't show ads");
            return;
        }

        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        AppLovin.InitializeSdk();

        this.PrepareEad(prepared =>
        {
            Debug.Log("Preparation finished"+prepared);
            // The interstitial, and the banner if asked for, is requested only after preparation
            // succeeds.
            if (prepared)
            {
                this.RequestInterstitial();
                
                if (_showBanner)
                    this.RequestBanner();
            }
                
        });
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Prepare();
    }

    /// <summary>
    /// Returns true only when an ad is already loaded. Otherwise it starts loading one and returns
    /// false, so callers must try again later.
    /// </summary>
    public bool CanShowAds()
    {
        if (!GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert())
        {
            Debug.LogError("internet probem, can't show ads");
            return false;
        }

        if (this.hasAd())
            return true;

        // Without ready keys, the full preparation runs again. With them, only a new interstitial
        // request is made.
        if (!EAdController.AdsKeyIsReady)
            Prepare();
        else
            this.StartRequestInterstitial();

        return false;
    }

    public void HideBannerAds()
    {
        this.HideBanner();
    }

    public void ShowBannerAds()
    {
        if (!GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert())
        {
            Debug.LogError("internet probem, can't show ads");
            return;
        }
            
        if (EAdController.AdsKeyIsReady)
            this.ShowBanner();   
        else
            Prepare(true);
    }

    public void ShowAds()
    {
        Debug.Log("Start to show Ads");

        if (!GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert())
        {
            Debug.LogError("internet probem, can't show ads");
            return;
        }

        this.ShowAds(true, null);
    }

    public override void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.LogError("---------------> HandleRewardBasedVideoClosed");

        // The null check avoids an exception when nobody has subscribed.
        if (OnUserCloseAds != null)
            OnUserCloseAds();

        // The next rewarded video is requested right away, so one is ready for the next call.
        this.RequestRewardBasedVideo();
    }

    public override void HandleInterstitialClosed(object sender, EventArgs args)
    {
        Debug.LogError("---------------> HandleInterstitialClosed");
        if (OnUserCloseAds != null)
            OnUserCloseAds();

        this.RequestInterstitial();
    }
}
