// Stand-in for Soomla Profile (Soomla.Profile) with its Facebook provider. Sign-in is not rebuilt:
// Login signs in the local test account of the Facebook stand-in's settings file (FB.SettingsFile)
// and answers login-finished with its profile, login-cancelled when the file says
// "login_cancelled": true, or login-failed when there is no file. Events are raised at once,
// inside the call that causes them.
using System;
using Facebook.Unity;
using Newtonsoft.Json.Linq;

namespace Soomla.Profile
{
	public class Provider
	{
		public static readonly Provider FACEBOOK = new Provider ("facebook");

		private readonly string name;

		private Provider (string name)
		{
			this.name = name;
		}

		public override string ToString ()
		{
			return name;
		}
	}

	public enum SocialActionType
	{
		UPDATE_STORY
	}

	public class UserProfile
	{
		public string ProfileId;
		public string Username;
		public string Email;
		public string FirstName;
		public string LastName;
		public string AvatarLink;
		public string Location;
		public string Gender;
		public string Birthday;
	}

	public static class ProfileEvents
	{
		public static Action OnSoomlaProfileInitialized = delegate { };
		public static Action<UserProfile, bool, string> OnLoginFinished = delegate { };
		public static Action<Provider, string, bool, string> OnLoginFailed = delegate { };
		public static Action<Provider, bool, string> OnLoginCancelled = delegate { };
		public static Action<Provider> OnLogoutFinished = delegate { };
		public static Action<Provider, string> OnLogoutFailed = delegate { };
		public static Action<Provider, SocialActionType, string> OnSocialActionFinished = delegate { };
		public static Action<Provider, SocialActionType, string> OnSocialActionCancelled = delegate { };
		public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed = delegate { };
	}

	public static class SoomlaProfile
	{
		public static void Initialize ()
		{
			ProfileEvents.OnSoomlaProfileInitialized ();
		}

		public static bool IsLoggedIn (Provider provider)
		{
			return FB.account != null;
		}

		public static void Login (Provider provider, string payload = "", Reward reward = null)
		{
			JObject settings = FB.ReadSettings ();
			if (settings == null) {
				ProfileEvents.OnLoginFailed (provider, "No Facebook settings file at " + FB.SettingsFile, false, payload);
				return;
			}
			if ((bool?)settings["login_cancelled"] == true) {
				ProfileEvents.OnLoginCancelled (provider, false, payload);
				return;
			}
			FB.account = settings;
			JToken p = settings["profile"];
			ProfileEvents.OnLoginFinished (new UserProfile {
				ProfileId = (string)p["id"],
				Username = (string)p["username"],
				Email = (string)p["email"],
				FirstName = (string)p["first_name"],
				LastName = (string)p["last_name"],
				AvatarLink = (string)p["picture"],
				Location = (string)p["location"],
				Gender = (string)p["gender"],
				Birthday = (string)p["birthday"]
			}, false, payload);
		}

		/// <summary>The story dialog is taken as shared: raises OnSocialActionFinished.</summary>
		public static void UpdateStoryDialog (Provider provider, string name, string caption, string description, string link, string picture, string payload = "", Reward reward = null)
		{
			ProfileEvents.OnSocialActionFinished (provider, SocialActionType.UPDATE_STORY, payload);
		}
	}
}
