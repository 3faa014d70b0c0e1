/*
 * Builds URL query strings from parameter dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class URLBuilder {
	public static string BuildQuery(Dictionary<string, object> @params, bool withQuestionMark = false)
	{
		// A null or empty dictionary gives an empty string, with no question mark either.
		if (@params == null) return string.Empty;
		
		if (@params.Count == 0) return string.Empty;
		
		List<string> myList = new List<string>();
		foreach (KeyValuePair<string, object> pair in @params)
		{
			if (pair.Value == null)
			{
				myList.Add(pair.Key + "=");
			}
			else
			{
				// Values are escaped but keys are not, and a null value becomes "key=". For {a:1,
				// b:null} with a question mark the result is "?a=1&b=".
				myList.Add(pair.Key + "=" + WWW.EscapeURL(pair.Value.ToString()));
			}
		}
		
		return (withQuestionMark ? "?" : string.Empty) + string.Join("&", myList.ToArray());
	}

	public static string BuildURL(string baseUrl, Dictionary<string, object> param)
	{
        return baseUrl + BuildQuery(param, true);
	}
}
