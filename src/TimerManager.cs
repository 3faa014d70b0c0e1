using System;
using UnityEngine;

/// <summary>
/// Hides the main menu's moves text while a level is played, drops the moves' refill countdown
/// (its start under GameConfig.AUTO_REFILL_LIFE_KEY) and turns dates into Unix times.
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

	/// <summary>
	/// Hides the main menu's moves text while a level is played.
	/// </summary>
	public void HideMainMoveText ()
	{
		mainMoveText.SetActive (false);
	}

	/// <summary>
	/// Drops the saved countdown start.
	/// </summary>
	public void ResetTimer ()
	{
		PlayerPrefs.DeleteKey (GameConfig.AUTO_REFILL_LIFE_KEY);
		PlayerPrefs.Save ();
	}
}
