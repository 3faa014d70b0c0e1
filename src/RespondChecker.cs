/*
 * Parses a finished request's text into a T and calls the validator only when parsing succeeded
 * and the ErrorCode is 0 or 1. Any other outcome is logged and dropped.
 */
using System;
using GameJSON;
using GameServices;
using UnityEngine;

public class RespondChecker {

	public static void Validate<T>(URLRequest request, Action<int, T> validator)
	{
        T result = default(T);
        int errorCode = 404;
        try
        {
            Debug.Log(request.respondText);
            var resultTemp = JsonFx.Json.JsonReader.Deserialize<T>(request.respondText);
            result = resultTemp;
            // T must derive from BaseJSON. A failed cast or a null result throws here and is
            // treated as code 404.
            errorCode = ((BaseJSON)(object)resultTemp).ErrorCode;
        }
        catch (Exception ex)
        {
            Debug.LogError("Exception = " + ex);
            errorCode = 404;
        }

		if (errorCode != 1 && errorCode != 0)
		{
            Debug.Log("[Network] Errorcode = " + errorCode);
			return;
		}

        validator(errorCode, result);
	}
}
