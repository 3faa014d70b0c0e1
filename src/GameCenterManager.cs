/*
 * Wraps Unity's Social API for Game Center. Start signs the local user in when no global id is
 * held yet. The sign-in callback then sends either the Game Center user id or the device's unique
 * identifier to the server through GameService.CheckIDMethod, and hands the reply to
 * UserManager.ParseUserProfileFromServer. The leaderboard and achievement methods check
 * Social.localUser.authenticated first and otherwise only log an error, so they do nothing until
 * sign-in has succeeded. Scores are reported to and loaded from the one leaderboard id in
 * IOS_LEADER_BOARD_ID.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using GameServices;

public class GameCenterManager : SingletonMono<GameCenterManager>
{
    //iTunes connect leaderboards ID
    public const string IOS_LEADER_BOARD_ID = "com.dalbeno.sei.gamecenter.leaderboard";

    // Use this for initialization
    void Start()
    {
        // When this check returns true, Start returns before any sign-in, so no id is sent to the
        // server in that run.
        if (GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert(false))
            return;

        // Sign-in is only attempted while the user's GlobalId is empty; once one is held, Start
        // does nothing more.
        if (SingletonMono<UserManager>.instance.GlobalId.Length == 0)
        {          
            Social.localUser.Authenticate(OniOSGCAuthenticatate);
        }    
    }
    // report score to the Game center leaderboard
    public void ReportScore(long score)
    {
        if (Social.localUser.authenticated)
        {
            // The callback runs after Game Center answers, and its result is only logged, so
            // callers of ReportScore cannot tell whether the score was stored.
            Social.ReportScore(score, IOS_LEADER_BOARD_ID, (bool success) => {
                if (success)
                {
                    
                    Debug.LogError("----------> iOS GC report score ok: " + score + "\n");
                }
                else
                {
                    Debug.LogError("-------------> iOS GC report score Failed: com.dalbeno.sei.gamecenter.leaderboard\n");

                }
            });
        }
        else
        {
            Debug.LogError("---------> Report score failed, iOS GC not authenticate yet");
        }
    }

    //Show leaderboard of Game center
    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Debug.LogError("---------> show leaderboard failed, iOS GC not authenticate yet");
        }
    }

    public List<IScore> GetScores()
    {
        var scoreList = new List<IScore>();
        if (Social.localUser.authenticated)
        {
            // The callback fills the same list object that is returned below, so records appear in
            // it only when the callback runs, which may be after this method has returned; an
            // empty array adds nothing.
            Social.LoadScores(IOS_LEADER_BOARD_ID, (IScore[] score_records) =>
            {
                if (score_records.Length > 0)
                {
                    for (int i = 0; i < score_records.Length; i++)
                        scoreList.Add(score_records[i]);
                }
            });

        }
        else
        {
            Debug.LogError("---------> Get scores failed, iOS GC not authenticate yet");
        }

        return scoreList;
    }

    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Debug.LogError("---------> show achievements failed, iOS GC not authenticate yet");
        }
    }

    public List<IAchievement> GetAchievements()
    {
        var achivementList = new List<IAchievement>();
        if (Social.localUser.authenticated)
        {
            // As in GetScores, the returned list is filled by this callback whenever it runs.
            Social.LoadAchievements((IAchievement[] achivements) =>
            {
                if (achivements.Length > 0)
                {
                    for (int i = 0; i < achivements.Length; i++)
                        achivementList.Add(achivements[i]);
                }
            });

        }
        else
        {
            Debug.LogError("---------> Get achievements failed, iOS GC not authenticate yet");
        }

        return achivementList;
    }

    void OniOSGCAuthenticatate(bool success)
    {
        GameService iOSGCService = new GameService();
        if (success)
        {
            Debug.LogError("----------> iOS GC authenticate OK");

            // The server lookup runs as a coroutine on this MonoBehaviour, so it stops if this
            // GameObject is destroyed or deactivated before the reply arrives.
            StartCoroutine(iOSGCService.CheckIDMethod(Social.localUser.id, Platform.ios.ToString(), delegate (string responseText)
            {
                SingletonMono<UserManager>.instance.ParseUserProfileFromServer(responseText);
            }));
        }
        else
        {
            Debug.LogError("---------> iOS GC authenticate Failed");

            // Without a Game Center id, the device's unique identifier is sent to the server in
            // its place.
            StartCoroutine(iOSGCService.CheckIDMethod(SystemInfo.deviceUniqueIdentifier, Platform.ios.ToString(), delegate (string responseText)
            {
                SingletonMono<UserManager>.instance.ParseUserProfileFromServer(responseText);

            }));
        }

    }

    /// <summary>
    /// Both handlers pass the response text to the same profile parser, whatever the outcome.
    /// </summary>
    private static void OnCheckIDResponseOk(string responseText)
    {
        SingletonMono<UserManager>.instance.ParseUserProfileFromServer(responseText);
    }
    private static void OnCheckIDFailed(string responseText)
    {
        SingletonMono<UserManager>.instance.ParseUserProfileFromServer(responseText);

    }
}
