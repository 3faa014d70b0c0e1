/*
 * Talks to the game's web service through Unity's WWW class, with one coroutine per remote
 * endpoint under GameConfig.WEBSERVICE_URL. Each request method returns without sending anything
 * when that URL is empty. Otherwise it fills a string dictionary carrying the API key and an empty
 * token, serializes it with ServiceUtils, and either posts it as one form field named param or
 * appends it to the URL as a GET. After yielding on the WWW, results go back through completion
 * events, a successBlock callback, PlayerPrefs or static GameConfig fields. Transport failures
 * hide GUIManager's loading indicator and raise NetworkError, and some methods show a dialog when
 * nothing listens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameServices;
using Facebook.MiniJSON;
using System;
using UnityEngine.UI;


/// <summary>
/// Holds no request state of its own, since each request method builds its own WWW, so several
/// coroutines can run at once and their callbacks arrive in completion order, not call order. The
/// methods are iterators: calling one only creates the enumerator, and nothing is sent until a
/// MonoBehaviour runs it with StartCoroutine or otherwise advances it.
/// </summary>
public class GameService
{
	/// <summary>
	/// Sent as the key entry of each request built below.
	/// </summary>
	private const string API_KEY = "YOUR_API_KEY";

	/// <summary>
	/// Handlers receive an untyped payload: GetUserProfile passes the profile dictionary or the
	/// string ERROR, and UpdateLife passes an empty string or ERROR, so a handler must check the
	/// runtime type or value before using it.
	/// </summary>
	public delegate void ManagerCompletedEventHandler(object obj);

	/// <summary>
	/// Raised only by GetUserProfile, and only after a response body was received; transport
	/// failures go to NetworkError instead, so a handler on this event alone never hears about
	/// them.
	/// </summary>
	public event ManagerCompletedEventHandler GetProfileMethodCompleted;
	public event ManagerCompletedEventHandler AddOrUpdateProfileMethodCompleted;
	public event ManagerCompletedEventHandler GetRankingMethodsCompleted;
	public event ManagerCompletedEventHandler UpdateGemsMethodsCompleted;
	public event ManagerCompletedEventHandler RemoveAdsMethodsCompleted;
	public event ManagerCompletedEventHandler UnlockUnlimitedLifeMethodsCompleted;
	/// <summary>
	/// Raised by UpdateLife on both success and transport failure, unlike the profile event.
	/// </summary>
	public event ManagerCompletedEventHandler UpdateLifeMethodsCompleted;
	public event ManagerCompletedEventHandler GetLifeMethodsCompleted;

	/// <summary>
	/// Every raise in this class passes ErrorCodes.ERROR_INTERNET_CONNECTION. Whether a handler is
	/// attached also changes the UI: UpdateProfileMethod, GetUserProfile and the two ranking
	/// methods show a failed-connection dialog only when this event has no subscriber.
	/// </summary>
	public delegate void NetworkEventHandler(int errorCode);
	public event NetworkEventHandler NetworkError;

	#region Provile

	/// <summary>
	/// Posts jsonData unchanged as the data entry to /UpdatePlayerDataMethod. The response body is
	/// only logged, never parsed, and no completion event is raised on success, so a caller cannot
	/// tell from this method whether the server accepted the data.
	/// </summary>
	public IEnumerator UpdateProfileMethod (string jsonData)
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/UpdatePlayerDataMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("data", jsonData);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            // All entries travel inside this single form field: the server gets one param value
            // holding the output of ServiceUtils.PostSerialize, not separate key, data and token
            // fields.
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("UpdateProfileMethod request: " + www.url + " ==> param: " + param);
            yield return www;

            Debug.LogError("UpdateProfileMethod response: " + www.text);

            // Only a transport-level error is checked; a body that reports a server-side failure
            // is handled the same as success.
            if (!string.IsNullOrEmpty (www.error)) {
				// The loading indicator is hidden only on this failure path; on success it is left
				// as it is.
				SingletonMono<GUIManager>.instance.HideLoadingIndicator ();

				// With no NetworkError subscriber the user still sees a localized failure dialog;
				// attaching a handler replaces that dialog.
				if (NetworkError != null) {
					NetworkError (ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
                else {
                    DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Connect to server failed!"), null));
                }
            }
        }
	}

	/// <summary>
	/// Fetches the current player's profile from /GetProfileMethod using
	/// UserManager.PlayerProfile.ProfileId as facebook_id. Unlike the ranking methods there is no
	/// fallback to "0", so PlayerProfile must be set before this coroutine is advanced.
	/// </summary>
	public IEnumerator GetUserProfile ()
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GetProfileMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("facebook_id", UserManager.PlayerProfile.ProfileId);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("GetUserProfile request = " + www.url + " ==> param: " + param);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {

                Debug.LogError("GetUserProfile response = " + www.text);
                // If the body is not a JSON object, the as cast leaves rep null and the next lines
                // throw, which ends the coroutine without any event.
                var rep = Json.Deserialize(www.text) as Dictionary<string, object>;

                // Parse reponse
                Response responseObject = new Response();
                // ErrorCode, Message and Profile are all read before the success check, so the
                // server must send all three keys even in an error response; a missing key throws
                // KeyNotFoundException and ends the coroutine.
                responseObject.ErrorCode = int.Parse(rep["ErrorCode"].ToString());
                responseObject.Message = rep["Message"].ToString();
                responseObject.Object = rep["Profile"];

                // Only ErrorCode 0 delivers the profile; any other value raises ERROR instead.
                if (responseObject.ErrorCode == 0)
                {
                    if (GetProfileMethodCompleted != null)
                    {
                        if (!string.IsNullOrEmpty(www.error))
                        {
                            GetProfileMethodCompleted("ERROR");
                        }
                        else
                        {
                            // Profile must be a JSON object; if it is a JSON null or another type,
                            // the cast produces null and subscribers receive null rather than
                            // ERROR.
                            var _responseObject = responseObject.Object as Dictionary<string, object>;
                            GetProfileMethodCompleted(_responseObject);
                        }
                    }
                }
                else
                {
                    // On a server-side error the indicator is hidden and subscribers get ERROR,
                    // but NetworkError is not raised and no dialog appears.
                    SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                    if (GetProfileMethodCompleted != null)
                    {
                        GetProfileMethodCompleted("ERROR");
                    }
                }
            }
            else
            {
                // Transport failure: only NetworkError or the fallback dialog runs;
                // GetProfileMethodCompleted is not raised.
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
                else
                {
                    DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Connect to server failed!"), null));
                }
            }
        }
	}

	#endregion

	#region Life
	/// <summary>
	/// Reports a life count to /AdjustLifeMethod as a GET. The count goes out as the quality entry
	/// in decimal text, so UpdateLife() sends "-1" and UpdateLife(3) sends "3". The body is never
	/// parsed: any completed transfer raises UpdateLifeMethodsCompleted with an empty string.
	/// </summary>
	public IEnumerator UpdateLife (int lifeCount = -1)
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/AdjustLifeMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            // Reads PlayerProfile without a null check, so a profile must exist before this runs.
            p.Add("facebook_id", UserManager.PlayerProfile.ProfileId);
            p.Add("quality", lifeCount.ToString());
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.Serialize(p);

            // www
            WWW www = new WWW(url + param);
            Debug.Log("UpdateLife request --> " + www.url);
            yield return www;

            Debug.LogError("UpdateLife response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (UpdateLifeMethodsCompleted != null)
                {
                    // An empty string is the success payload; the failure path sends ERROR.
                    UpdateLifeMethodsCompleted(string.Empty);
                }
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                // On failure the completion event fires with ERROR first, then NetworkError, and
                // no dialog is shown even without a NetworkError subscriber.
                if (UpdateLifeMethodsCompleted != null)
                {
                    UpdateLifeMethodsCompleted("ERROR");
                }

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
	}

	#endregion

	#region Synchronization
	/// <summary>
	/// Posts one level result to /UpdateLevelInfoMethod. Every value is already a string and is
	/// sent as given, so formatting score and star is the caller's job. The id entry is
	/// KPIManager's kpiID; UpdateLevelInfoMethodWithUserId sends a caller-chosen id instead.
	/// </summary>
	public IEnumerator UpdateLevelInfoMethod (string packId, string level, string score, string star, string rule, 
		Action<string> successBlock = null)
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/UpdateLevelInfoMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            // kpiID is read when the coroutine first runs, not when the method is called, so it
            // reflects the value at that moment.
            p.Add("id", SingletonMono<KPIManager>.instance.kpiID);
            p.Add("packId", packId);
            p.Add("level", level);
            p.Add("score", score);
            p.Add("star", star);
            p.Add("rule", rule);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.Log("UpdateLevelInfoMethod request --> " + www.url + " ==> param: " + param);
            yield return www;

            Debug.LogError("UpdateLevelInfoMethod response --> " + www.text);

            // successBlock receives the raw response text without any ErrorCode check, so it also
            // runs when the body reports a server-side failure; parsing is left to the callback.
            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                // No dialog fallback here: with no NetworkError subscriber, a transport failure
                // produces no message.
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
	}

    /// <summary>
    /// Same request as UpdateLevelInfoMethod, except the caller supplies the id entry instead of it
    /// being taken from KPIManager.
    /// </summary>
    public IEnumerator UpdateLevelInfoMethodWithUserId(string userID, string packId, string level, string score, string star, string rule,
           Action<string> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/UpdateLevelInfoMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("id", userID);
            p.Add("packId", packId);
            p.Add("level", level);
            p.Add("score", score);
            p.Add("star", star);
            p.Add("rule", rule);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.Log("UpdateLevelInfoMethodWithUserId request --> " + www.url + " ==> param: " + param);
            yield return www;

            Debug.LogError("UpdateLevelInfoMethodWithUserId response --> " + www.text);

            // Raw body on success, NetworkError on transport failure, exactly as in
            // UpdateLevelInfoMethod.
            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

	/// <summary>
	/// Posts jsonData as the data entry to /SyncMechanicInfoMethod under the current kpiID and
	/// hands the raw response text to successBlock.
	/// </summary>
	public IEnumerator SyncMechanicInfo (string jsonData, Action<string> successBlock = null)
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/SyncMechanicInfoMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("id", SingletonMono<KPIManager>.instance.kpiID);
            p.Add("data", jsonData);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("SyncMechanicInfo request --> " + www.url + " ===> param: " + param);
            yield return www;

            Debug.LogError("SyncMechanicInfo response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
	}

	/// <summary>
	/// Requests the shop list from /GetShopItemsMethod as a GET, building the URL the same way
	/// UpdateLife does, and passes the unparsed body to successBlock.
	/// </summary>
	public IEnumerator GetShopItemsMethod (Action<string> successBlock = null)
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            string url = GameConfig.WEBSERVICE_URL + "/GetShopItemsMethod";
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("token", string.Empty);

            // Only key and token are serialized, so they are the only values carried on the URL.
            string param = ServiceUtils.Serialize(p);

            WWW www = new WWW(url + param);
            Debug.LogError("GetShopItems request --> " + www.url);
            yield return www;

            Debug.LogError("GetShopItems response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
	}

	/// <summary>
	/// Posts a purchase to /BuyItemsMethod with item_id and type exactly as given, tagged with the
	/// current kpiID.
	/// </summary>
	public IEnumerator BuyShopItemMethod (string itemId, string itemType, Action<string> successBlock = null)
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/BuyItemsMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("id", SingletonMono<KPIManager>.instance.kpiID);
            p.Add("item_id", itemId);
            p.Add("type", itemType);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("BuyShopItemMethod request --> " + www.url + " ==> param: " + param);
            yield return www;

            Debug.LogError("BuyShopItemMethod response --> " + www.text);

            // The response text goes to successBlock unparsed; deciding whether the purchase was
            // accepted is up to the callback.
            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
	}

	/// <summary>
	/// Fixed-item form of BuyShopItemMethod: it posts item_id "3" and type "ip" to the same
	/// endpoint, so it matches BuyShopItemMethod("3", "ip", ...) except that successBlock takes no
	/// argument and the response text is not passed on.
	/// </summary>
	public IEnumerator BoughtPremium(Action successBlock = null)
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/BuyItemsMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("id", SingletonMono<KPIManager>.instance.kpiID);
            p.Add("item_id", "3");
            p.Add("type", "ip");
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("BoughtPremium request --> " + www.url + " ==> param: " + param);
            yield return www;

            Debug.LogError("BoughtPremium response --> " + www.text);

            // The parameterless callback runs after any completed transfer; the body is only
            // logged, so a rejection in the body still counts as done.
            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock();
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
	}


	/// <summary>
	/// Same request shape as BoughtPremium with item_id "1" instead of "3"; the response text is
	/// logged and not passed on.
	/// </summary>
	public IEnumerator RemoveAds (Action successBlock = null)
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/BuyItemsMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("id", SingletonMono<KPIManager>.instance.kpiID);
            p.Add("item_id", "1");
            p.Add("type", "ip");
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("RemoveAds request --> " + www.url + " ==> param: " + param);
            yield return www;

            Debug.LogError("RemoveAds response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock();
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
	}
	#endregion

	#region Ranking

	public IEnumerator GetRankingMethods ()
	{
		yield return null;
	}

    /// <summary>
    /// Loads the best players for the level currently chosen in DataManager: packId is the int
    /// value of curMechanic, level is curLevelChoose and count is fixed at 4, so the result depends
    /// on DataManager's state when the coroutine first runs. successBlock receives either a
    /// List&lt;RankingInfo&gt; or the string ERROR.
    /// </summary>
    public IEnumerator GetLevelRankingMethod(Action<object> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // Without a profile the id "0" is sent; the length check below depends on that
            // one-character value.
            string userId = UserManager.PlayerProfile == null ? "0" : UserManager.PlayerProfile.ProfileId;
            string total_count = "4";
            string packId = ((int)SingletonMono<DataManager>.instance.curMechanic).ToString();

            string friendIds = string.Empty;
            // An id of length 1, such as the "0" fallback, sends an empty friendIds; any id of two
            // or more characters, for example "12", sends UserManager's FriendIds.
            if (userId.Length > 1)
            {
                friendIds = SingletonMono<UserManager>.instance.FriendIds;
            }

            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GetRankingMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("facebook_id", userId);
            p.Add("packId", packId);
            p.Add("level", SingletonMono<DataManager>.instance.curLevelChoose.ToString());
            p.Add("count", total_count);
            p.Add("friendIds", friendIds);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("UserId: " + userId + " ; GetRankingMethods request = " + www.url + " ==> param: " + param);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("GetRankingMethods response = " + www.text);
                var rep = Json.Deserialize(www.text) as Dictionary<string, object>;

                // Parse reponse
                Response responseObject = new Response();
                responseObject.ErrorCode = int.Parse(rep["ErrorCode"].ToString());
                responseObject.Message = rep["Message"].ToString();
                // BestPlayers is read before the ErrorCode check, so the key must be present even
                // in error responses, unlike GlobalRanking in GetExperienceRankingMethod, which is
                // only read after success.
                responseObject.Object = rep["BestPlayers"];

                if (responseObject.ErrorCode == 0)
                {
                    // With no callback the ranking list is never built.
                    if (successBlock != null)
                    {
                        // A JSON null for BestPlayers arrives here as null and is reported as
                        // ERROR, while an empty JSON array yields an empty list.
                        if (responseObject.Object != null)
                        {
                            List<RankingInfo> lstRanking = new List<RankingInfo>();

                            // Each entry must be an object with fbID, name and score; score stays
                            // text exactly as the server sent it, so a numeric 1500 becomes
                            // "1500".
                            var _responseObject = responseObject.Object as List<object>;
                            for (var i = 0; i < _responseObject.Count; i++)
                            {
                                var item = _responseObject[i] as Dictionary<string, object>;
                                RankingInfo r = new RankingInfo();
                                r.userId = item["fbID"].ToString();
                                r.firstName = item["name"].ToString();
                                r.score = item["score"].ToString();
                                lstRanking.Add(r);
                            }
                            successBlock(lstRanking);
                        }
                        else
                        {
                            successBlock("ERROR");
                        }
                    }
                }
                else
                {
                    // A non-zero ErrorCode gives the callback ERROR without hiding the loading
                    // indicator or raising NetworkError.
                    if (successBlock != null)
                    {
                        successBlock("ERROR");
                    }
                }
            }
            else
            {
                // Transport failure: successBlock is not invoked at all, so a caller waiting only
                // on it gets no answer; NetworkError or the dialog runs instead.
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
                else
                {
                    DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Connect to server failed!"), null));
                }
            }
        }
    }


    /// <summary>
    /// Loads the all-time global ranking from /GlobalRankingMethod, asking for 12 entries with
    /// weekly set to false. The callback's second argument is always null; the first is the list,
    /// ERROR when GlobalRanking is null, or null when ErrorCode is non-zero, so callers must tell
    /// three outcomes apart.
    /// </summary>
    public IEnumerator GetExperienceRankingMethod(Action<object, object> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // Falls back to "0" without a profile; unlike the level ranking, no friend ids are
            // sent either way.
            string userId = UserManager.PlayerProfile == null ? "0" : UserManager.PlayerProfile.ProfileId;

            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GlobalRankingMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("facebook_id", userId);
            p.Add("count", "12");
            p.Add("weekly", "false");
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("UserId: " + userId + " ;GlobalRankingMethod  request = " + www.url + " ==> param: " + param);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("GlobalRankingMethod response = " + www.text);
                var rep = Json.Deserialize(www.text) as Dictionary<string, object>;

                // Parse reponse
                Response responseObject = new Response();
                responseObject.ErrorCode = int.Parse(rep["ErrorCode"].ToString());
                responseObject.Message = rep["Message"].ToString();

                if (responseObject.ErrorCode == 0)
                {
                    if (successBlock != null)
                    {
                        // Read only after a zero ErrorCode, so error responses may omit
                        // GlobalRanking.
                        responseObject.Object = rep["GlobalRanking"];
                        
                        if(responseObject.Object != null)
                        {
                            List<RankingInfo> lstRanking = new List<RankingInfo>();
                            
                            var _responseObject = responseObject.Object as List<object>;
                            for (var i = 0; i < _responseObject.Count; i++)
                            {
                                var item = _responseObject[i] as Dictionary<string, object>;
                                RankingInfo r = new RankingInfo();
                                r.userId = item["fbID"].ToString();
                                r.firstName = item["name"].ToString();
                                // This board uses totalScore rather than score, and also carries
                                // rank.
                                r.score = item["totalScore"].ToString();
                                r.rank = item["rank"].ToString();

                                // globalRankingUp is optional; when absent, levelUp keeps whatever
                                // default RankingInfo gives it.
                                if (item.ContainsKey("globalRankingUp"))
                                {
                                    // Parsed from the JSON value's text: 3 gives 3, while a
                                    // non-integer value throws and ends the coroutine before the
                                    // callback.
                                    r.levelUp = int.Parse(item["globalRankingUp"].ToString());
                                }

                                // Marks each entry as coming from the all-time board;
                                // GetLevelRankingMethod leaves this field unset.
                                r.isAllTimeInfo = true;

                                // Only positive ranks are kept: rank "5" is added, while "0" or
                                // "-1" is dropped, so the list can hold fewer entries than the
                                // server returned.
                                if (int.Parse(r.rank) > 0)
                                {
                                    lstRanking.Add(r);
                                }
                                
                            }
                            successBlock(lstRanking, null);
                        }
                        else
                        {
                            successBlock("ERROR", null);
                        }
                    }
                }
                else
                {
                    if (successBlock != null)
                    {
                        // Non-zero ErrorCode: both arguments are null, which differs from the
                        // ERROR string used when GlobalRanking is missing.
                        successBlock(null, null);
                    }
                }
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
                else
                {
                    DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Connect to server failed!"), null));
                }
            }
        }
    }
	#endregion

	#region Token

	/// <summary>
	/// Registers the push notification token stored in PlayerPrefs with /SaveTokenMethod under the
	/// current kpiID. There is no callback; success is only logged, and a transport failure hides
	/// the indicator and raises NetworkError without a dialog.
	/// </summary>
	public IEnumerator SaveiOSTokenMethod ()
	{
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/SaveTokenMethod";

            // When no token is stored under NOTIFICATION_TOKEN_KEY, the fixed default string is
            // sent instead, so a request always goes out.
            string notifToken = PlayerPrefs.GetString(PushNotificationManager.NOTIFICATION_TOKEN_KEY, "devtestiospushtoken");

            // Params
            string fbID = (UserManager.PlayerProfile == null) ? "0" : UserManager.PlayerProfile.ProfileId;
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("id", SingletonMono<KPIManager>.instance.kpiID);
            p.Add("notification_token", notifToken);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            Debug.LogError("SaveiOSTokenMethod params --> fbID: " + fbID + " ; token: " + notifToken);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("SaveiOSTokenMethod request = " + www.url + " ;param = " + param);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("SaveiOSTokenMethod response = " + www.text);
            }
            else
            {
                Debug.LogError("SaveiOSTokenMethod response = " + www.error);
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
	}

    #endregion

    #region KPI
    /// <summary>
    /// Asks /ConfigMethod for the named configuration and uses its EnableKPI value to switch KPI
    /// logging on or off in PlayerPrefs.
    /// </summary>
    public IEnumerator KPIConfigMethod(string name)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/ConfigMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("name", name);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("ConfigMethod request: " + www.url + " ;param = " + param);
            yield return www;

            Debug.LogError("ConfigMethod response: " + www.text);
            if (string.IsNullOrEmpty(www.error))
            {
                var rep = Json.Deserialize(www.text) as Dictionary<string, object>;

                // Parse reponse
                int ErrorCode = int.Parse(rep["ErrorCode"].ToString());

                // A non-zero ErrorCode leaves the stored flag unchanged.
                if (ErrorCode == 0)
                {
                    // Compared after ToLower, so a JSON true, whose boolean text is "True", and a
                    // string such as "TRUE" both enable logging; any other value disables it.
                    var value = rep["EnableKPI"].ToString();
                    if (value.ToLower() == "true")
                    {
                        // Sets the flag to 1 and then logs the Launched action, so each call that
                        // finds KPI enabled sends one Launched event.
                        PlayerPrefs.SetInt(KPIManager.KPI_ENABLE_LOG_KEY, 1);
                        SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.Launched.ToString());
                    }
                    else
                    {
                        // Disabled is stored as the key's absence rather than as 0.
                        PlayerPrefs.DeleteKey(KPIManager.KPI_ENABLE_LOG_KEY);
                    }
                    // Writes PlayerPrefs to disk now instead of waiting for Unity's save on quit,
                    // so the flag survives an abrupt exit.
                    PlayerPrefs.Save();
                }
            }
            else
            {
                Debug.LogError("SaveiOSTokenMethod response = " + www.error);
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

    /// <summary>
    /// Requests a new id from /RequestIdMethod and stores it in PlayerPrefs under
    /// KPIManager.KPI_REQUEST_ID_KEY before calling successBlock.
    /// </summary>
    public IEnumerator RequestKPIIdMethod(Action successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/RequestIdMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("RequestKPIIdMethod request: " + www.url + ";param = " + param);
            yield return www;

            Debug.LogError("RequestKPIIdMethod response: " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                var rep = Json.Deserialize(www.text) as Dictionary<string, object>;

                // Parse reponse
                int ErrorCode = int.Parse(rep["ErrorCode"].ToString());

                // On a non-zero ErrorCode nothing is stored and neither successBlock nor
                // NetworkError runs, so the caller gets no signal.
                if (ErrorCode == 0)
                {
                    // Stored as text whatever its JSON type, so a numeric 42 becomes "42".
                    var value = rep["Id"].ToString();
                    PlayerPrefs.SetString(KPIManager.KPI_REQUEST_ID_KEY, value);
                    // Saved before successBlock runs, so the callback can already read the new id
                    // back from PlayerPrefs.
                    PlayerPrefs.Save();

                    if (successBlock != null)
                        successBlock();
                }
            }
            else
            {
                Debug.LogError("SaveiOSTokenMethod response = " + www.error);
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

    /// <summary>
    /// Posts one named action for the given kpi_id and device to /ActionMethod. The response is
    /// only logged: there is no callback, no indicator handling and no NetworkError, so a failure
    /// raises nothing.
    /// </summary>
    public IEnumerator ActionMethod(string kpi_id, string action, string device)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/ActionMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("id", kpi_id);
            p.Add("action", action);
            p.Add("device", device);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("ActionMethod: " + action + " --> request: " + www.url + ";--> param: " + param);
            yield return www;

            Debug.LogError("ActionMethod response: " + www.text);
        }
    }

    /// <summary>
    /// Posts a value for a numeric facebook_id to /ParamMethod and does nothing with the result,
    /// not even logging it.
    /// </summary>
    public IEnumerator ParamMethod(long facebook_id, string param, string device)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/ParamMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            // The long id is sent as decimal text, for example 1234 as "1234".
            p.Add("facebook_id", facebook_id.ToString());
            // This param is an entry inside the dictionary; the serialized dictionary itself then
            // goes into the outer form field that is also named param.
            p.Add("param", param);
            p.Add("device", device);
            p.Add("token", string.Empty);

            // Get string
            string f = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", f);

            // www
            WWW www = new WWW(url, form);
            yield return www;
        }
    }

    /// <summary>
    /// Posts pfId and platformType, together with the current kpiID, to /CheckIdMethod and returns
    /// the raw body through successBlock.
    /// </summary>
    public IEnumerator CheckIDMethod(string checkedId, string _platform, Action<string> successBlock = null)
    {
        if(GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/CheckIdMethod";
    
            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("id", SingletonMono<KPIManager>.instance.kpiID);
            p.Add("pfId", checkedId);
            p.Add("platformType", _platform);
            p.Add("token", string.Empty);
            
            // Get string
            string param = ServiceUtils.PostSerialize(p);
            
            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);
            
            // www
            WWW www = new WWW(url, form);
            Debug.Log("CheckIDMethod request --> " + www.url + " ==> param: " + param);
            yield return www;
            
            Debug.LogError("CheckIDMethod response --> " + www.text);
            
            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();
                
                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }
    
    /// <summary>
    /// Fetches /GetCommonMethod and passes the raw body on. successBlock has no default value here,
    /// yet a null one is still accepted and simply skipped.
    /// </summary>
    public IEnumerator GetConfigVersion(Action<string> successBlock)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GetCommonMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("GetConfigVersion request --> " + www.url + ";param = " + param);
            yield return www;

            Debug.LogError("GetConfigVersion response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }


    /// <summary>
    /// GetConfigMap, GetConfigMechanic, GetConfigEpisode and GetAllConfigs share one shape: a
    /// key-and-token POST to their own endpoint, raw text to successBlock when the transfer
    /// succeeds, NetworkError when it fails.
    /// </summary>
    public IEnumerator GetConfigMap(Action<string> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GetMapMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("GetConfigMap request --> " + www.url + "; param = " + param);
            yield return www;

            Debug.LogError("GetConfigMap response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as GetConfigMap, against /GetMechanicMethod.
    /// </summary>
    public IEnumerator GetConfigMechanic (Action<string> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GetMechanicMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("GetConfigMechanic request --> " + www.url + ";  param = " + param);
            yield return www;

            Debug.LogError("GetConfigMechanic response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as GetConfigMap, against /GetEpisodeMethod.
    /// </summary>
    public IEnumerator GetConfigEpisode(Action<string> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GetEpisodeMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("GetConfigEpisode request --> " + www.url + "; param = " + param);
            yield return www;

            Debug.LogError("GetConfigEpisode response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as GetConfigMap, against /GetAllConfigs, the only endpoint in this class whose
    /// path does not end in Method.
    /// </summary>
    public IEnumerator GetAllConfigs(Action<string> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GetAllConfigs";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("GetAllConfigs request --> " + www.url + " ; param = " + param);
            yield return www;

            Debug.LogError("GetAllConfigs response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }
    
    /// <summary>
    /// Uploads map configuration: data is posted unchanged to /UpdateMapMethod and the raw reply is
    /// passed to successBlock without an ErrorCode check.
    /// </summary>
    public IEnumerator UpdateConfigMapMethod(string data, Action<string> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/UpdateMapMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("data", data);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("UpdateMapMethod request --> " + www.url + "; param = " + param);
            yield return www;

            Debug.LogError("UpdateMapMethod response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

    /// <summary>
    /// Same upload pattern as UpdateConfigMapMethod, sent to /UpdateMechanicMethod.
    /// </summary>
    public IEnumerator UpdateConfigMechanicMethod(string data, Action<string> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/UpdateMechanicMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("data", data);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("UpdateMechanicMethod request --> " + www.url + "; param = " + param);
            yield return www;

            Debug.LogError("UpdateMechanicMethod response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }

    }

    /// <summary>
    /// Same upload pattern as UpdateConfigMapMethod, sent to /UpdateEpisodeMethod.
    /// </summary>
    public IEnumerator UpdateConfigEpisodeMethod(string data, Action<string> successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/UpdateEpisodeMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("data", data);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("UpdateConfigEpisodeMethod request --> " + www.url + " param ==> " + param);
            yield return www;

            Debug.LogError("UpdateConfigEpisodeMethod response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock(www.text);
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

    /// <summary>
    /// Loads ad settings from /GetAdsConfig1Method and writes two of them straight into static
    /// GameConfig fields, so later readers see the new values without any callback argument.
    /// </summary>
    public IEnumerator GetAdsConfigMethod(Action successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/GetAdsConfig1Method";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("GetAdsConfigMethod request --> " + www.url + "; param = " + param);
            yield return www;

            Debug.LogError("GetAdsConfigMethod response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                var rep = Json.Deserialize(www.text) as Dictionary<string, object>;

                // Parse reponse
                Response responseObject = new Response();
                responseObject.ErrorCode = int.Parse(rep["ErrorCode"].ToString());
                responseObject.Message = rep["Message"].ToString();
                // Ads is read whatever the ErrorCode, so the key has to be present; a JSON null is
                // allowed and skips the loop.
                responseObject.Object = rep["Ads"];

                if (responseObject.ErrorCode == 0 && responseObject.Object != null)
                {
                    var ads = responseObject.Object as List<object>;
                    // Entries are matched by exact, case-sensitive Name; entries with other names
                    // are ignored, and a field whose name is absent keeps its previous value.
                    for (var i = 0; i < ads.Count; i++)
                    {
                        var item = ads[i] as Dictionary<string, object>;
                        if (item["Name"].ToString() == "ReplayShow")
                        {
                            // Stored as sent: a Value of 3 sets LEVEL_NOT_SHOW_ADS to 3.
                            GameConfig.LEVEL_NOT_SHOW_ADS = int.Parse(item["Value"].ToString());
                            Debug.LogError("LEVEL_NOT_SHOW_ADS = " + GameConfig.LEVEL_NOT_SHOW_ADS);
                        }
                        else if (item["Name"].ToString() == "ExpShow")
                        {
                            // Stored one lower than sent: a Value of 5 sets EXP_TO_SHOW_ADS to 4,
                            // and a Value of 0 gives -1.
                            GameConfig.EXP_TO_SHOW_ADS = int.Parse(item["Value"].ToString()) - 1;
                            Debug.LogError("EXP_TO_SHOW_ADS = " + GameConfig.EXP_TO_SHOW_ADS);
                        }
                    }
                }
                // Runs after any parsed response, including a non-zero ErrorCode, so reaching the
                // callback does not mean the settings changed.
                if (successBlock != null)
                    successBlock();
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }

    /// <summary>
    /// Posts a single name and value pair to /UpdateAdsConfigMethod. The callback takes no
    /// arguments and runs after any completed transfer; this method does not touch the GameConfig
    /// fields that GetAdsConfigMethod sets.
    /// </summary>
    public IEnumerator UpdateAdsConfigMethod(string updatedKey, string updatedValue, Action successBlock = null)
    {
        if (GameConfig.WEBSERVICE_URL != string.Empty)
        {
            // URL
            string url = GameConfig.WEBSERVICE_URL + "/UpdateAdsConfigMethod";

            // Params
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("key", API_KEY);
            p.Add("name", updatedKey);
            p.Add("value", updatedValue);
            p.Add("token", string.Empty);

            // Get string
            string param = ServiceUtils.PostSerialize(p);

            // Form
            WWWForm form = new WWWForm();
            form.AddField("param", param);

            // www
            WWW www = new WWW(url, form);
            Debug.LogError("UpdateAdsConfigMethod request --> " + www.url + " param ==> " + param);
            yield return www;

            Debug.LogError("UpdateAdsConfigMethod response --> " + www.text);

            if (string.IsNullOrEmpty(www.error))
            {
                if (successBlock != null)
                    successBlock();
            }
            else
            {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();

                if (NetworkError != null)
                {
                    NetworkError(ErrorCodes.ERROR_INTERNET_CONNECTION);
                }
            }
        }
    }
	#endregion

}
