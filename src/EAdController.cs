/*
 * Refreshes the Google ad unit keys kept in PlayerPrefs. It runs an EAdService request as a
 * coroutine on the given MonoBehaviour, files each returned key by its type, stamps the day and
 * reports back through the callback. The request is skipped when a refresh was already stamped
 * today. Static getters read the stored keys. AdResponse and Ad are the JSON shapes the reply is
 * parsed into.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EAdController
{
	public static string GOOGLE_VIDEO_KEY = "GOOGLE_VIDEO_KEY";
	public static string GOOGLE_REWARD_KEY = "GOOGLE_REWARD_KEY";
	public static string GOOGLE_BANNER_KEY = "GOOGLE_BANNER_KEY";

	public EAdController ()
	{

	}

	#region Public method
	public void CallRefreshAdsInfo (MonoBehaviour mono, Action<System.Object> callBack = null)
	{
		string AdsKeyExpiredDate = PlayerPrefs.GetString ("ADS_EXPIRED_KEY", string.Empty);
		string RequestRefreshAdKeyDate = DateTime.Now.ToShortDateString ();
		// Both sides are short date strings. On the day of the last stamp Compare returns 0, so no
		// request is made until a later day, or until nothing is stored.
		if (
			string.IsNullOrEmpty (AdsKeyExpiredDate) ||
			DateTime.Compare (DateTime.Parse (RequestRefreshAdKeyDate), DateTime.Parse (AdsKeyExpiredDate)) > 0) {
			EAdService curService = new EAdService ();
			mono.StartCoroutine (curService.GetAdsInfo (delegate(object e) {
				AdResponse result = e as AdResponse;
				if ((e.ToString ()).Equals ("error") || result.ErrorCode != 0) {
					Debug.Log ("Error");
				} else {
					foreach (var item in result.Ads) {
						// Items from other providers are skipped. "inter" keys go to the video
						// slot, and any type other than reward or inter goes to the banner slot.
						if (item.provider.ToLower ().Equals ("admod") || item.provider.ToLower ().Equals ("google")) {
							if (item.type.ToLower ().Equals ("reward")) {
								PlayerPrefs.SetString (GOOGLE_REWARD_KEY, item.key);
							} else if (item.type.ToLower ().Equals ("inter")) {
								//interstitialAd
								PlayerPrefs.SetString (GOOGLE_VIDEO_KEY, item.key);
							} else {
								PlayerPrefs.SetString (GOOGLE_BANNER_KEY, item.key);
							}
						}
						PlayerPrefs.Save ();
					}
					// The day is stamped only after a successful reply, so a failed refresh is
					// tried again on the next call.
					PlayerPrefs.SetString ("ADS_EXPIRED_KEY", DateTime.Now.ToShortDateString ()); 
					PlayerPrefs.Save ();

				}
				// The callback gets the raw reply, either the AdResponse or the string "error".
				if (callBack != null)
					callBack (e);
			}));
		} else {
			if (callBack != null)
				callBack ("no need");
		}
	}

	public static string GetAdmodVideoKey ()
	{
		return PlayerPrefs.GetString (GOOGLE_VIDEO_KEY, string.Empty);
	}

	public static string GetAdmodRewardKey ()
	{
		return PlayerPrefs.GetString (GOOGLE_REWARD_KEY, string.Empty);
	}

	public static string GetAdmodBannerKey ()
	{
		return PlayerPrefs.GetString (GOOGLE_BANNER_KEY, string.Empty);
	}

	public static bool AdsKeyIsReady {
		get {
			// True only when all three keys are non-empty.
			return GetAdmodVideoKey ().Length > 0 &&
			GetAdmodRewardKey ().Length > 0 &&
			GetAdmodBannerKey ().Length > 0;
		}
	}

	#endregion

}

public class EAd
{
	public int ErrorCode {
		get;
		set;
	}

	public string Message {
		get;
		set;
	}

	public object Object {
		get;
		set;
	}

}


[Serializable]
public class AdResponse
{
	#region public var
	public int ErrorCode;
	public string Message;
	public System.Collections.Generic.List<Ad> Ads;
	#endregion
}

[Serializable]
public class Ad
{
	#region public var
	public string platform;
	public string type;
	public string provider;
	public string key;
	#endregion
}

[Serializable]
public class MyClass
{
	public int level;
	public float timeElapsed;
	public string playerName;
}
