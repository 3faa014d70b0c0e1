using System.Collections.Generic;
using UnityEngine;

public static class Util
{
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates) and returns the same list.
	/// </summary>
	public static List<T> Shuffle<T>(this List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
		return list;
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
