/*
 * Builds and sends web-service calls. Each public entry point forwards to a private builder, which
 * appends the path to a fixed service base URL, records it as the last requested URL, wraps the
 * callbacks and parameters in a URLRequest, and sends it only when the device reports some network
 * reachability. Request passes Client.NetworkWaiting as the waiting callback, while
 * RequestNoDialog passes null for it. When no failure callback is given, a default one reports
 * through Client.NetworkFailed. The returned Result carries no data, so outcomes arrive only
 * through the callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameRequest
{
    /// <summary>
    /// Overwritten on every call, before the reachability check, so it holds the most recent URL
    /// even for requests that were never sent.
    /// </summary>
    private static string lastRequestURL;
    private static Action<URLRequest> onGetServerTimeSuccessful;
    private static Action<URLRequest> onGetServerTimeFailed;
    public class Result
    {
        public Result()
        {

        }

    }

    /// <summary>
    /// Only Silent changes behaviour here, by suppressing the not-available notice when offline;
    /// Normal and Retry are treated alike by both builders.
    /// </summary>
    public enum Mode
    {
        Silent,
        Normal,
        Retry
    }


    private static List<string> postParamFilter = new List<string>();

    public static Result Request(string path,
        HttpMehod httpMethod,
        Dictionary<string, object> @params,
        Action<URLRequest> onSuccess,
        Action<URLRequest> onFailed,
        Mode mode = Mode.Normal)
    {
        return _startURLRequest(path, httpMethod, @params, onSuccess, onFailed, mode);
    }

    private static Result _startURLRequest(string path,
        HttpMehod httpMethod,
        Dictionary<string, object> @params,
        Action<URLRequest> onSuccess,
        Action<URLRequest> onFailed,
        Mode mode = Mode.Normal)
    {
        Result result = new Result();

        //Default failed callback
        if (onFailed == null)
        {
            onFailed = (_request) =>
            {
                Client.NetworkFailed(_request);
            };
        }

        string url = "https://api.example/se_develop_services/SEServices.asmx/" + path;
        lastRequestURL = url;
        URLRequest request = new URLRequest(url: url, success: onSuccess, failed: onFailed, waiting: Client.NetworkWaiting)
            .WithParam(httpMethod, @params);

        // When offline, the request is built but not sent. Unless the mode is Silent, it is handed
        // to Client.NetworkNotAvailable, and neither the success nor the failure callback is
        // called here.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (mode != Mode.Silent)
            {

                Client.NetworkNotAvailable(request);

            }
            return result;
        }
        else
        {
            request.Send();
        }

        return result;
    }

    /// <summary>
    /// Request To The Server/API not show waiting dialog.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="httpMethod">Http method.</param>
    /// <param name="params">Parameters.</param>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onFailed">On failed.</param>
    /// <param name="mode">Mode.</param>
    public static Result RequestNoDialog(string path,
        HttpMehod httpMethod,
        Dictionary<string, object> @params,
        Action<URLRequest> onSuccess,
        Action<URLRequest> onFailed,
        Mode mode = Mode.Normal)
    {
        return _startURLRequestNoDialog(path, httpMethod, @params, onSuccess, onFailed, mode);
    }

    private static Result _startURLRequestNoDialog(string path,
        HttpMehod httpMethod,
        Dictionary<string, object> @params,
        Action<URLRequest> onSuccess,
        Action<URLRequest> onFailed,
        Mode mode = Mode.Normal)
    {
        Result result = new Result();

        Dictionary<string, object> _params = new Dictionary<string, object>();
        //Default failed callback
        if (onFailed == null)
        {
            // Unlike the dialog variant, this default handler also logs the request's error
            // message before reporting the failure.
            onFailed = (_request) =>
            {
                Debug.Log(_request.errorMessage);
                Client.NetworkFailed(_request);
            };
        }

        string url = "https://api.example/se_develop_services/SEServices.asmx/" + path;
        lastRequestURL = url;

        URLRequest request = new URLRequest(url: url, success: onSuccess, failed: onFailed, waiting: null)
            .WithParam(httpMethod, @params);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (mode != Mode.Silent)
            {
                Client.NetworkNotAvailable(request);
            }
            return result;
        }
        else
        {
            request.Send();
        }

        return result;
    }
}
