// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (Game Center on iOS).
// This machine has no Game Center: sign-in fails, the user stays unauthenticated, and every other
// call reports "not signed in" (a log line, then its callback with false or an empty array).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }

		void Authenticate (Action<bool> callback);
	}

	public interface IScore
	{
	}

	public interface IAchievement
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public string id {
				get { return ""; }
			}

			public bool authenticated {
				get { return false; }
			}

			public void Authenticate (Action<bool> callback)
			{
				NotSignedIn ("Authenticate");
				callback (false);
			}
		}

		private static readonly ILocalUser user = new LocalUser ();

		public static ILocalUser localUser {
			get { return user; }
		}

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			NotSignedIn ("ReportScore");
			callback (false);
		}

		public static void LoadScores (string leaderboardID, Action<IScore[]> callback)
		{
			NotSignedIn ("LoadScores");
			callback (new IScore[0]);
		}

		public static void LoadAchievements (Action<IAchievement[]> callback)
		{
			NotSignedIn ("LoadAchievements");
			callback (new IAchievement[0]);
		}

		public static void ShowLeaderboardUI ()
		{
			NotSignedIn ("ShowLeaderboardUI");
		}

		public static void ShowAchievementsUI ()
		{
			NotSignedIn ("ShowAchievementsUI");
		}

		private static void NotSignedIn (string call)
		{
			Debug.Log ("Social." + call + ": not signed in (no Game Center on this machine)");
		}
	}
}
