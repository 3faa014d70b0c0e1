// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api). Ads are not rebuilt:
// every load succeeds at once (OnAdLoaded), and showing a loaded ad opens and closes it at once
// (a rewarded video also starts and rewards); banners only keep whether they are visible.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest ()
		{
		}

		public class Builder
		{
			public AdRequest Build ()
			{
				return new AdRequest ();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize ();
	}

	public enum AdPosition
	{
		Bottom
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }

		public double Amount { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		/// <summary>Whether the banner is on screen: a loaded banner shows itself, as the plug-in's does.</summary>
		public bool Visible { get; private set; }

		public BannerView (string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd (AdRequest request)
		{
			Visible = true;
			if (OnAdLoaded != null)
				OnAdLoaded (this, EventArgs.Empty);
		}

		public void Show ()
		{
			Visible = true;
		}

		public void Hide ()
		{
			Visible = false;
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		private bool loaded;

		public InterstitialAd (string adUnitId)
		{
		}

		public void LoadAd (AdRequest request)
		{
			loaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded (this, EventArgs.Empty);
		}

		public bool IsLoaded ()
		{
			return loaded;
		}

		/// <summary>Releases the ad: it is no longer loaded.</summary>
		public void Destroy ()
		{
			loaded = false;
		}

		/// <summary>An interstitial shows once: it opens, closes, and is no longer loaded.</summary>
		public void Show ()
		{
			if (!loaded)
				return;
			loaded = false;
			if (OnAdOpening != null)
				OnAdOpening (this, EventArgs.Empty);
			if (OnAdClosed != null)
				OnAdClosed (this, EventArgs.Empty);
		}
	}

	public class RewardBasedVideoAd
	{
		public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd ();

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;

		private bool loaded;

		private RewardBasedVideoAd ()
		{
		}

		public void LoadAd (AdRequest request, string adUnitId)
		{
			loaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded (this, EventArgs.Empty);
		}

		public bool IsLoaded ()
		{
			return loaded;
		}

		/// <summary>The video is watched to the end: opened, started, rewarded (one "Reward"), closed.</summary>
		public void Show ()
		{
			if (!loaded)
				return;
			loaded = false;
			if (OnAdOpening != null)
				OnAdOpening (this, EventArgs.Empty);
			if (OnAdStarted != null)
				OnAdStarted (this, EventArgs.Empty);
			if (OnAdRewarded != null)
				OnAdRewarded (this, new Reward { Type = "Reward", Amount = 1 });
			if (OnAdClosed != null)
				OnAdClosed (this, EventArgs.Empty);
		}
	}
}
