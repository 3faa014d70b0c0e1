using System;
using UnityEngine;

/// <summary>
/// Refills the player's moves: once they fall below GameConfig.MAX_MOVE, a countdown of
/// GameConfig.MAX_REFILL_LIFE_SECOND starts, and when it runs out the moves are full again. The
/// countdown's start is saved as a Unix time, so time spent away from the game counts too.
/// </summary>
public class TimerManager : SingletonMono<TimerManager>
{
	/// <summary>
	/// The main menu's moves/countdown text.
	/// </summary>
	public GameObject mainMoveText;

	/// <summary>
	/// Seconds since 1970-01-01 UTC.
	/// </summary>
	public static double DateToTimeStamp (DateTime date)
	{
		return (date.ToUniversalTime () - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	void Update ()
	{
		if (PlayerPrefs.GetInt (UniqueRuleGenerator.CURRENT_MOVE_KEY, GameConfig.MAX_MOVE) >= GameConfig.MAX_MOVE) {
			return;
		}
		double now = DateToTimeStamp (DateTime.Now);
		string start = PlayerPrefs.GetString (GameConfig.AUTO_REFILL_LIFE_KEY, string.Empty);
		if (start.Length == 0) {
			PlayerPrefs.SetString (GameConfig.AUTO_REFILL_LIFE_KEY, now.ToString ());
			PlayerPrefs.Save ();
		} else if (now - double.Parse (start) >= GameConfig.MAX_REFILL_LIFE_SECOND) {
			PlayerPrefs.SetInt (UniqueRuleGenerator.CURRENT_MOVE_KEY, GameConfig.MAX_MOVE);
			ResetTimer ();
		}
	}

	/// <summary>
	/// Hides the main menu's moves text while a level is played.
	/// </summary>
	public void HideMainMoveText ()
	{
		mainMoveText.SetActive (false);
	}

	/// <summary>
	/// Drops the running countdown; a new one starts the next time the moves fall short.
	/// </summary>
	public void ResetTimer ()
	{
		PlayerPrefs.DeleteKey (GameConfig.AUTO_REFILL_LIFE_KEY);
		PlayerPrefs.Save ();
	}
}
