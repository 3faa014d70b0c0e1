/*
 * Keeps the player's Facebook-linked account in step with local storage and the game server, using
 * Soomla Profile events and the Facebook SDK. Start subscribes to profile events and initializes
 * Soomla; once it is ready, the profile stored in PlayerPrefs is restored. A login saves the
 * profile, fetches friend ids and invitable friends from the Graph API, and then sends the id to
 * the game server. The server's reply either pushes local progress up or, once the user confirms,
 * overwrites local experience and level data. OnReceivedCallback runs the same flows from WebGL
 * messages, and results reach the UI through events, dialogs and the loading indicator.
 */
using GameServices;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using Soomla.Profile;
using UnityEngine;

public class UserManager : SingletonMono<UserManager>
{
	/// <summary>
	/// Shared by all code through the class. It stays null until Soomla initializes with a stored
	/// profile or a login succeeds.
	/// </summary>
	public static UserProfile PlayerProfile = null;
	
   
	// danh sách xếp hạng
	public List<RankingInfo> rankingList;

	// Danh sách bạn bè ss Fb
	public List<UserProfile> friendList;

	// danh sách bạn bè mời
	public List<UserProfile> invitedFriendList;

	// danh sách bạn bè của user
	public Dictionary<string, Sprite> cachedAvatar;

	// Register facebook delegate 
	public delegate void InvitFriendsHandler(object obj);

	/// <summary>
	/// OnGetInvitableFriendsFinished receives the List&lt;UserProfile&gt; built from Graph data.
	/// The other two receive the raw result or payload string.
	/// </summary>
	public event InvitFriendsHandler OnGetInvitableFriendsFinished;
	public event InvitFriendsHandler OnSendInviteFriendRequestFinished;
	public event InvitFriendsHandler OnFacebookInAppPurchaseFinished;

	// Register Login/Logout delegate to take action
	public delegate void ManageUserHandler();

	/// <summary>
	/// Each of these is raised before this class changes its own state: login completion before
	/// PlayerProfile is replaced, and logout completion before ClearUserProfile. A cancelled login
	/// also raises OnUserManagerLoginFailed.
	/// </summary>
	public event ManageUserHandler OnUserManagerLoginCompleted;
	public event ManageUserHandler OnUserManagerLogoutCompleted;
	public event ManageUserHandler OnUserManagerLoginFailed;
	public event ManageUserHandler OnUserManagerLogoutFailed;

	/// <summary>
	/// Stored in PlayerPrefs and read back as an empty string when never set; every assignment
	/// saves to disk at once.
	/// </summary>
	public string GlobalId
	{
		get
		{
			return PlayerPrefs.GetString("USER_GLOBAL_ID_KEY", string.Empty);
		}
		set
		{
			PlayerPrefs.SetString("USER_GLOBAL_ID_KEY", value);
			PlayerPrefs.Save();
		}
	}

	public int GemCount
	{
		get
		{
			return PlayerPrefs.GetInt(UniqueRuleGenerator.CURRENT_GEMS_KEY, 0);
		}
		set
		{
			PlayerPrefs.SetInt(UniqueRuleGenerator.CURRENT_GEMS_KEY, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Comma-separated Facebook ids, e.g. "11,22,33". An empty value makes a login fetch the list
	/// again, and a logout deletes it.
	/// </summary>
	public string FriendIds
	{
		get
		{
			return PlayerPrefs.GetString("USER_FB_FRIEND_ID_LIST_KEY", string.Empty);
		}
		set
		{
			PlayerPrefs.SetString("USER_FB_FRIEND_ID_LIST_KEY", value);
			PlayerPrefs.Save();
		}
	}

	void Start()
	{
		cachedAvatar = new Dictionary<string, Sprite>();
		// Handlers are attached before SoomlaProfile.Initialize so that events raised during or
		// after initialization reach them.
		ProfileEvents.OnSoomlaProfileInitialized += OnUserProfileInitialized;
		ProfileEvents.OnLoginFinished += OnUserLoginFinish;
		ProfileEvents.OnLoginFailed += OnUserLoginFailed;
		ProfileEvents.OnLoginCancelled += OnUserLoginCancelled;
		ProfileEvents.OnLogoutFinished += OnUserLogoutFinished;
		ProfileEvents.OnLogoutFailed += OnUserLogoutFailed;
		ProfileEvents.OnSocialActionFinished += OnUserShareFBFinished;
		ProfileEvents.OnSocialActionFailed += OnUserShareFBFailed;
		ProfileEvents.OnSocialActionCancelled += OnUserShareFBCancelled;

		SoomlaProfile.Initialize();
	}

	public void OnUserProfileInitialized()
	{
		Debug.LogError("OnUserProfileInitialized");
		// Null when no profile was ever saved by SaveUserProfile.
		PlayerProfile = GetStoredUserProfile();
	}

	#region Share Facebook

	/// <summary>
	/// Runs only if the internet check passes. The current best score is built into the story text,
	/// and the OnUserShareFB handlers hide the indicator when the result arrives.
	/// </summary>
	public void ShareFB()
	{
		// show facebook story dialog

		if (GameServices.ServiceUtils.CheckInternetConnection(true))
		{
			SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);
			SoomlaProfile.UpdateStoryDialog(Provider.FACEBOOK, "Candy Witch Sudoku", "Velnonix", "Sudoku has never looked and felt so good! I just achieved new highscore of " + SingletonMono<DataManager>.instance.bestScore + " on Candy Witch Sudoku. Play Now!",
			    "https://itunes.apple.com/us/app/sugar-land-sudoku-quest/idYOUR_APP_ID?ls=1&mt=8", "https://assets.example/sudoku/img/cws_icon_200.jpg");
		}
	}

	public void OnUserShareFBFinished(Provider provider, SocialActionType type, string userPayload)
	{
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam("Share FB successfully!"));
	}

	public void OnUserShareFBFailed(Provider provider, SocialActionType type, string error, string userPayload)
	{
		Debug.LogError("OnUserShareFBFailed  -> " + error);
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam("Share FB failed!"));
		// Failure and cancellation log the same KPI action.
		SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.GameOutOffLifeContinueShareCancled.ToString());
	}

	public void OnUserShareFBCancelled(Provider provider, SocialActionType type, string userPayload)
	{
		Debug.LogError("OnUserShareFBCancelled");
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.GameOutOffLifeContinueShareCancled.ToString());
	}
	#endregion

	#region Login/Logout to Facebook

	public bool UserLoggedin
	{
		get
		{
			// Soomla is asked on every read; nothing is cached here.
			return SoomlaProfile.IsLoggedIn(Provider.FACEBOOK);
		}
	}

	/// <summary>
	/// The result arrives through OnUserLoginFinish, OnUserLoginFailed or OnUserLoginCancelled. The
	/// Authorized KPI is logged when the request is sent, not when it succeeds.
	/// </summary>
	public void LoginFacebook()
	{
		if (ServiceUtils.CheckInternetConnection(false))
		{
			SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);
			SoomlaProfile.Login(Provider.FACEBOOK, string.Empty, null);
			SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.Authorized.ToString());
		}
		
	}

	public void LogoutFacebook()
	{
		if (ServiceUtils.CheckInternetConnection())
		{
			SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);
			// Logs out through the Facebook SDK and then runs the finish handler directly, so the
			// indicator, the event, the cleanup and the dialog all happen in this call.
			FB.LogOut();
			OnUserLogoutFinished(Provider.FACEBOOK);
			SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.Logout.ToString());
		}
	}

	/// <summary>
	/// Drops the stored friend ids, the in-memory friend list and the cached avatars. The saved
	/// login profile and PlayerProfile are left as they are. Setting friendList to null makes the
	/// next login fetch invitable friends again.
	/// </summary>
	private void ClearUserProfile()
	{
		PlayerPrefs.DeleteKey("USER_FB_FRIEND_ID_LIST_KEY");
		PlayerPrefs.Save();
		if (friendList != null)
		{
			friendList.Clear();
			friendList = null;
		}	
		cachedAvatar.Clear();
	}

	private void SaveUserProfile(UserProfile profile)
	{
		// Seven '|'-separated fields in the order id, first name, last name, email, birthday,
		// gender, location. Null values become empty text through string concatenation.
		string data = profile.ProfileId + "|" + profile.FirstName + "|" + profile.LastName + "|" + profile.Email + "|" + profile.Birthday + "|" +  profile.Gender + "|" + profile.Location;
		PlayerPrefs.SetString("LOGIN_USER_ID_KEY", data);
		PlayerPrefs.Save();
	}

	private UserProfile GetStoredUserProfile()
	{
		if (PlayerPrefs.HasKey("LOGIN_USER_ID_KEY"))
		{
			string data = PlayerPrefs.GetString("LOGIN_USER_ID_KEY");
			// Fields are read by position 0–6, so the stored text must have at least seven parts
			// in the order SaveUserProfile writes; fewer parts throw IndexOutOfRangeException.
			string[] info = data.Split('|');	//Id + "|" + FirstName; 0 -> Id, 1 -> FirstName
			UserProfile profile = new UserProfile()
			{
				ProfileId = info[0],
				FirstName = info[1],
				LastName = info[2],
				Email = info[3],
				Birthday = info[4],
				Gender = info[5],
				Location = info[6]
			};
			return profile;
		}
		return null;
	}

	public void OnUserLoginFinish(UserProfile profile, bool autoLogin, string payload)
	{
		// Subscribers run while PlayerProfile still holds the previous account.
		if (OnUserManagerLoginCompleted != null){
			OnUserManagerLoginCompleted();
		}

		// When a different account logs in, the KPI id and mechanic progress are cleared, so the
		// previous account's data is not kept for the new one.
		if (PlayerProfile != null && PlayerProfile.ProfileId != profile.ProfileId){
			PlayerProfile = null;
			SingletonMono<KPIManager>.instance.kpiID = string.Empty;
			SingletonMono<DataManager>.instance.ClearMechanicData();
		}

		PlayerProfile = profile;
		SaveUserProfile(profile);
		// Friend ids are fetched only when none are stored, and invitable friends only when the
		// list is null, as on a first login or after a logout.
		if (FriendIds.Length == 0)
		{
			GetFriendsList(GameConfig.FRIENDS_COUNT);
		}
		if (friendList == null)
		{
			GetInvitableFriends(GameConfig.INVITE_FRIEND_COUNT, 0);
		}
		GameService service = new GameService();
		// The server's reply goes to ParseUserProfileFromServer, which hides the loading indicator
		// and decides which way data is synced.
		StartCoroutine(service.CheckIDMethod(PlayerProfile.ProfileId, Platform.fb.ToString(), response =>
		    {
			    Debug.LogError("CheckID ===> " + response);
			    ParseUserProfileFromServer(response);
		    }));

		if (PlayerPrefs.HasKey(PushNotificationManager.NOTIFICATION_TOKEN_KEY))
		{

		} 

		SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.Logined.ToString());
	}

	public void OnUserLoginFailed(Provider provider, string message, bool autoLogin, string payload)
	{
		Debug.LogError("User login failed ==> " + message + " + Provider: " + provider.ToString());
		if (OnUserManagerLoginFailed != null)
		{
			OnUserManagerLoginFailed();
		}
		// On failure, falls back to the stored profile if nothing is in memory yet.
		if (PlayerProfile == null){
			PlayerProfile = GetStoredUserProfile();
		}
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Login failed! please try again.")));
	}

	public void OnUserLoginCancelled(Provider provider, bool autoLogin, string userPayload)
	{
		Debug.LogError("------> User login cancelled");
		// A cancelled login is reported to subscribers as a failure and shows the same dialog.
		if (OnUserManagerLoginFailed != null)
		{
			OnUserManagerLoginFailed();
		}
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Login failed! please try again.")));
	}

	public void OnUserLogoutFinished(Provider provider)
	{
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		// Subscribers are notified before the friend data is cleared.
		if (OnUserManagerLogoutCompleted != null)
		{
			OnUserManagerLogoutCompleted();
		}
		ClearUserProfile();
		DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Logout successfully!")));
	}

	public void OnUserLogoutFailed(Provider provider, string message)
	{
		Debug.LogError("OnUserLogoutFailed ----> " + message);
		if (OnUserManagerLogoutFailed != null)
		{
			OnUserManagerLogoutFailed();
		}
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Logout failed! please try again.")));

	}
	#endregion

	#region User management with game server

	/// <summary>
	/// Sends the local profile to the server as a JSON object of strings. The kpiID was set earlier
	/// by ParseUserProfileFromServer, removeAds is "True" or "False", and expScore defaults to "0".
	/// PlayerProfile must be non-null, which holds on the login paths that lead here.
	/// </summary>
	private void UpdateUserProfile()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("Id", SingletonMono<KPIManager>.instance.kpiID);
		dict.Add("fbID", PlayerProfile.ProfileId);
		dict.Add("firstName", PlayerProfile.FirstName);
		dict.Add("lastName", PlayerProfile.LastName);
		dict.Add("email", PlayerProfile.Email);
		dict.Add("country", PlayerProfile.Location);
		dict.Add("removeAds", SingletonMono<DataManager>.instance.RemoveAds.ToString());
		dict.Add("expScore", PlayerPrefs.GetString(ExperienceManager.EXPERIENCE_KEY, "0"));

		string param = Json.Serialize(dict);
		GameService service = new GameService();
		StartCoroutine(service.UpdateProfileMethod(param));

		// Premium takes precedence: if it was bought, only that is reported and the remove-ads
		// call is skipped.
		if (SingletonMono<DataManager>.instance.BoughtPremium)
		{
			StartCoroutine(service.BoughtPremium(null));
		}
		else if (SingletonMono<DataManager>.instance.RemoveAds)
		{
			StartCoroutine(service.RemoveAds(null));
		}
		SyncMechanicLevelInfo();
	}

	/// <summary>
	/// Collects the info of every unlocked level, in GameMechanic order from Classic to SlotWheel,
	/// and posts it as one JSON array.
	/// </summary>
	private void SyncMechanicLevelInfo()
	{
		List<Dictionary<string, string>> infoList = new List<Dictionary<string, string>>();
		for(int mechanicIndex = (int)GameMechanic.Classic; mechanicIndex <= (int)GameMechanic.SlotWheel; mechanicIndex++)
		{
			GameMechanic mechanic = (GameMechanic)mechanicIndex;
			// Stops at the first locked mechanic, so mechanics after it are skipped even if they
			// are unlocked. For example, with Classic unlocked and the next one locked, only
			// Classic levels are sent.
			if (SingletonMono<DataManager>.instance.UnlockStatusOfMechanic(mechanic) == false)
				break;

			int maxLevel = MechanicSheetManager.MAX_LEVEL_FOR_NORMAL_MECHANIC;
			if (mechanic == GameMechanic.Classic) maxLevel = MechanicSheetManager.MAX_LEVEL_FOR_CLASSIC_MECHANIC;

			for(int level = 1; level <= maxLevel; level++)
			{
				// Levels whose star value equals LEVEL_LOCK (−1) are left out.
				if (SingletonMono<DataManager>.instance.GetStarStoryLevel(mechanic, level) == Const.LEVEL_LOCK)
					continue;

				MechanicLevelInfo info = new MechanicLevelInfo (mechanic, level);
				infoList.Add(info.InfoDictionary);
			}
		}

		string json = Json.Serialize(infoList);
		Debug.LogError("================> jsonstring: " + json);
		GameService service = new GameService();
		// The server's reply is not used.
		StartCoroutine(service.SyncMechanicInfo(json, res =>
		    {
		    }));
	}

	/// <summary>
	/// Expects an object with "isFirstLogin" and "PlayerData", where PlayerData holds "Id",
	/// "firstName", "lastName", "expScore" and "packs". The kpiID is taken from the server's Id
	/// before any branching.
	/// </summary>
	public void ParseUserProfileFromServer(string jsonString)
	{
		SingletonMono<GUIManager>.instance.HideLoadingIndicator();
		
		Dictionary<string, object> dict = Json.Deserialize(jsonString) as Dictionary<string, object>;
		var profileObject = dict["PlayerData"];
		
		Dictionary<string, object> profileDic = profileObject as Dictionary<string, object>;
		SingletonMono<KPIManager>.instance.kpiID = profileDic["Id"].ToString();

		// bool.Parse accepts "True" and "true" in any casing; any other text throws.
		bool isFirstLogin = bool.Parse(dict["isFirstLogin"].ToString());

		// On a first login, or when the server profile has no names, local data is pushed up.
		// Otherwise the user is asked to accept the server's data instead.
		if (isFirstLogin || (string.IsNullOrEmpty(profileDic["firstName"].ToString()) && string.IsNullOrEmpty(profileDic["lastName"].ToString())))
		{
			UpdateUserProfile();
		}
		else
		{
			// Runs only if the user confirms, and then overwrites local experience and level data
			// with the server's values.
			DialogManager.Show(DialogIndex.LoginFacebookDialog, new LoginFacebookDialogParam(LocalizationManager.StringForKey("Your data will be synced with the data from your Facebook account. Confirm?"), FacebookAction.Confirm, delegate
		    {
			    string expValue = profileDic["expScore"].ToString();
			    PlayerPrefs.SetString(ExperienceManager.EXPERIENCE_KEY, expValue);
			    PlayerPrefs.Save();
			    // The experience level is recomputed right away only while the playing scene is
			    // active.
			    if (SingletonMono<DataManager>.instance.isInPlayingScene)
			    {
				    SingletonMono<ExperienceManager>.instance.DetermineCurrentEXPLevel();		
			    }
			    
			    List<object> packList = profileDic["packs"] as List<object>;

			    for (int i = 0; i < packList.Count; i++)
			    {
				    Dictionary<string, object> mechanicDict = packList[i] as Dictionary<string, object>;
				    GameMechanic mechanic = (GameMechanic)(int.Parse(mechanicDict["ID"].ToString()));
				    // A pack with at least one level marks its mechanic unlocked and overwrites
				    // star, score and rule for each listed level; levels not listed keep their
				    // local values. A pack with no levels marks the mechanic locked.
				    List<object> levelList = mechanicDict["levels"] as List<object>;

				    // Check mechanic data
				    if (levelList.Count > 0)
				    {
					    for (int j = 0; j < levelList.Count; j++)
					    {
						    Dictionary<string, object> levelInfoDict = levelList[j] as Dictionary<string, object>;
					
						    int leveId = int.Parse(levelInfoDict["id"].ToString());
						    int levelScore = int.Parse(levelInfoDict["score"].ToString());
						    int levelStar = int.Parse(levelInfoDict["star"].ToString());
						    string rule = string.Empty;
						    // A null rule is stored as an empty string, but the "rule" key must
						    // still be present.
						    if (levelInfoDict["rule"] != null) rule = levelInfoDict["rule"].ToString();

						    SingletonMono<DataManager>.instance.SaveUnlockStatusOfMechanic(mechanic, true);
						    SingletonMono<DataManager>.instance.SaveStoryLevel(mechanic, leveId, levelStar);
						    SingletonMono<DataManager>.instance.SaveStoryLevelScore(mechanic, leveId, levelScore);
						    SingletonMono<DataManager>.instance.SaveStoryLevelRule(mechanic, leveId, rule);
					    }
				    }
				    else
				    {
					    SingletonMono<DataManager>.instance.SaveUnlockStatusOfMechanic(mechanic, false);
				    }
			    }
		    }));
		}
	}

	/// <summary>
	/// When not logged in, this starts a login instead of fetching. The list is then fetched by
	/// OnUserLoginFinish, and only if FriendIds is still empty.
	/// </summary>
	public void GetFriendsList(int count)
	{
		if(GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert())
		{
			if (!SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
			{
				SoomlaProfile.Login(Provider.FACEBOOK, string.Empty, null);
			}
			else
			{    
				Debug.LogError("GetFriendsList");
				FB.API("me/friends?id,name&limit="+count, HttpMethod.GET, API_CallbackFriendList);
			}
		}
	}
	
	/// <summary>
	/// Turns the Graph response into the comma-separated FriendIds. On an error it only logs and
	/// returns.
	/// </summary>
	void API_CallbackFriendList(IResult result)
	{
		if (result.Error != null)
		{
			Debug.LogError("API_CallbackFriendList error --> " + result.Error);
			return;
		}
		
		Debug.LogError("API_CallbackFriendList --> " + result.RawResult.ToString());
		Dictionary<string, object> dict = Json.Deserialize(result.RawResult.ToString()) as Dictionary<string, object>;
		object data = dict["data"];
		List<object> friendList = data as List<object>;
		// An empty "data" array leaves FriendIds unchanged.
		if (friendList.Count > 0)
		{
			string ftokenFriend = string.Empty;
			for (int i = 0; i < friendList.Count; i++)
			{
				Dictionary<string, object> friendInfo = friendList[i] as Dictionary<string, object>;

				// The first id is written without a comma; for ids 11, 22, 33 the result is
				// "11,22,33".
				if (i == 0)
				{
					ftokenFriend += friendInfo["id"].ToString();
				}
				else
				{
					ftokenFriend  = ftokenFriend + "," + friendInfo["id"].ToString();
				}
			}
			Debug.LogError("=======> Friend ID list --> " + ftokenFriend);
			this.FriendIds = ftokenFriend;
		}
	}

	/// <summary>
	/// Unlike GetFriendsList, this never starts a login. The page argument is sent as the offset.
	/// </summary>
	public void GetInvitableFriends(int count, int page)
	{
		if(GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert())
		{
			if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
			{
				Debug.Log("GetInvitableFriends");
				FB.API("me/invitable_friends?fields=first_name,last_name,picture.height(320).width(320).type(large),id,name&limit="+ count + "&offset=" + page, HttpMethod.GET, API_CallbackInviteFriendList);
			}
		}
	}
	
	public void API_CallbackInviteFriendList(IResult result)
	{
		if (result.Error != null)
		{
			Debug.LogError("API_CallbackInviteFriendList error --> " + result.Error);
			return;
		}
		
		Debug.LogError("API_CallbackInviteFriendList --> " + result.RawResult.ToString());
		FBInvitableFriendsCompleted(result.RawResult.ToString());
	}

	private void FBInvitableFriendsCompleted(string json)
	{
		Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
		object data = dict["data"];
		// This local variable hides the friendList field, which is why the field is reached
		// through this.friendList below.
		List<object> friendList = data as List<object>;
		if (friendList.Count > 0)
		{
			// A new list is made only when data is non-empty. An empty response keeps the previous
			// list, possibly null, and passes that to subscribers.
			this.friendList = new List<UserProfile>();
		}
		
		for (int i = 0; i < friendList.Count; i++)
		{
			Dictionary<string, object> friendInfo = friendList[i] as Dictionary<string, object>;
			UserProfile userProfile = new UserProfile();
			
			// User name
			userProfile.FirstName = friendInfo["first_name"].ToString();
			
			// UserID
			userProfile.ProfileId = friendInfo["id"].ToString();
			userProfile.LastName = friendInfo["last_name"].ToString();
			
			// Avatar
			object picture = friendInfo["picture"];
			Dictionary<string, object> pictureDic = picture as Dictionary<string, object>;
			object dataPicture = pictureDic["data"];
			Dictionary<string, object> pictureData = dataPicture as Dictionary<string, object>;
			// Every entry must have first_name, id, last_name and picture.data.url; the avatar
			// link is the picture URL.
			userProfile.AvatarLink = pictureData["url"].ToString();
			
			this.friendList.Add(userProfile);
		}
		
		if (OnGetInvitableFriendsFinished != null){
			
			OnGetInvitableFriendsFinished(this.friendList);
		}
	}

	/// <summary>
	/// Sends an app request to the given ids without an internet check. The raw result string is
	/// forwarded to OnSendInviteFriendRequestFinished.
	/// </summary>
	public void FacebookSendInviteFriend(List<string> friendTokens)
	{
		FB.AppRequest(
			"Come play this great game!",
			friendTokens,		// To
			null,
			null,
			null,
			null,
			"Candy Witch Sudoku",
			result =>
		    {
			    Debug.LogError("FacebookSendInviteFriend result----> " + result.RawResult);
			    if (OnSendInviteFriendRequestFinished != null)
			    {
				    OnSendInviteFriendRequestFinished(result.RawResult);
			    }
		    }
		);
	}

	#endregion

	#region WebGL

	void FacebookCallOnWebGL()
	{
		if (SingletonMono<DataManager>.instance.releasedMode)
		{
		}
	}

	/// <summary>
	/// Messages have the form "Tag;payload" and are split on ';', so any text after a second ';' in
	/// the payload is dropped. The first tags are matched exactly and the later ones by substring,
	/// the first match wins, and those branches need a payload part.
	/// </summary>
	public void OnReceivedCallback(string result)
	{
		Util.Log("WebGL OnReceivedCallback=" + result);
		string[] splitResult = result.Split(';');
		if(splitResult[0].Equals("DB"))
		{
		}
		else if(splitResult[0].Equals("Platform"))
		{
		}
		else if(splitResult[0].Equals("Service_url"))
		{
			string serviceUrl = splitResult[1];
			if (!string.IsNullOrEmpty(serviceUrl))
			{
				serviceUrl = serviceUrl.Replace("\"", string.Empty);
			}
		}
		else if(splitResult[0].Equals("checkStatusLogin"))
		{
		}
		else if(splitResult[0].Equals("Login"))
		{
			Util.Log("Login success ==> " + splitResult[1]);
		}
		else if(splitResult[0].Equals("Profile"))
		{
			Util.Log("get profile success ==> " + splitResult[1]);
			// Mirrors OnUserLoginFinish, except that there is no account-switch check, login event
			// or KPI log.
			PlayerProfile = ParseUserProfile(splitResult[1]);
			SaveUserProfile(PlayerProfile);
			if (FriendIds.Length == 0)
			{
				GetFriendsList(GameConfig.FRIENDS_COUNT);
			}
			if (friendList == null)
			{
				GetInvitableFriends(GameConfig.INVITE_FRIEND_COUNT, 0);
			}
			GameService service = new GameService();
			StartCoroutine(service.CheckIDMethod(PlayerProfile.ProfileId, Platform.fb.ToString(), response =>
			    {
				    Debug.LogError("CheckID ===> " + response);
				    ParseUserProfileFromServer(response);
			    }));
		}
		else if(splitResult[0].Equals("Friends"))
		{
			Util.Log("WebGL get friendlist data=== " + splitResult[1]);
			// The payload is stored in FriendIds as it is.
			this.FriendIds = splitResult[1].ToString();
		}
		else if(splitResult[0].IndexOf("FacebookPurchase") != -1)
		{
			Util.Log("FacebookPurchase data=== " + splitResult[1]);
			this.FacebookInAppPurchaseFinished(splitResult[1]);
			Util.Log("end call FacebookPurchase");
		}
		else if(splitResult[0].IndexOf("InviteFriendList") != -1)
		{
			Util.Log("InviteFriendList data=== " + splitResult[1].ToString());
			FBInvitableFriendsCompleted(splitResult[1]);
		}
		else if (splitResult[0].IndexOf("SendInvite") != -1)
		{
			Util.Log("SendInvite data=== " + splitResult[1]);
			SendInviteFinishOnWebGL(splitResult[1]);
			Util.Log("End SendInviteFriend");
		}
		else if (splitResult[0].IndexOf("ShareFB") != -1)
		{
			Util.Log("ShareFB data=== " + splitResult[1]);
			Util.Log("End ShareFB");
		}
	}
	
	/// <summary>
	/// Builds a UserProfile from Graph JSON. "id" and picture.data.url are required, other fields
	/// become empty when absent, and Location is always empty.
	/// </summary>
	UserProfile ParseUserProfile(string s)
	{
		UserProfile profile = new UserProfile();

		Dictionary<string, object> dict = Json.Deserialize(s) as Dictionary<string, object>;
		profile.ProfileId = dict["id"] as string;
		// When present, a non-string value becomes null through the as cast.
		profile.Birthday = dict.ContainsKey("birthday") ? dict["birthday"] as string : string.Empty;
		profile.FirstName = dict.ContainsKey("first_name") ? dict["first_name"] as string : string.Empty;
		profile.LastName = dict.ContainsKey("last_name") ? dict["last_name"] as string : string.Empty;
		profile.Email = dict.ContainsKey("email") ? dict["email"] as string : string.Empty;
		profile.Gender = dict.ContainsKey("gender") ? dict["gender"] as string : string.Empty;
		profile.Username = dict.ContainsKey("username") ? dict["username"] as string : string.Empty;
		profile.Location = string.Empty;
		
		Dictionary<string, object> pictureDict = dict["picture"] as Dictionary<string, object>;
		Dictionary<string, object> dataDict = pictureDict["data"] as Dictionary<string, object>;
		profile.AvatarLink = dataDict["url"] as string;
		
		return profile;
	}

	public void SendInviteFinishOnWebGL(object obj)
	{
		Util.Log("===> SendInviteFinishOnWebGL");
		if (OnSendInviteFriendRequestFinished != null)
		{
			OnSendInviteFriendRequestFinished(obj);
		}
	}

	#endregion

	#region In App Purchase
	
	public void FacebookInAppPurchase(int inAppID, int quantity=1)
	{

	}
	
	/// <summary>
	/// Forwards the purchase payload string to subscribers, if any.
	/// </summary>
	public void FacebookInAppPurchaseFinished(string rs)
	{
		if(OnFacebookInAppPurchaseFinished != null){
			OnFacebookInAppPurchaseFinished(rs);
		}
	}
	#endregion
}
