/*
 * Carries one HTTP call: its URL, method, parameters and callbacks, and the response once the call
 * completes. Send builds fullURL and hands the object to HTTPRequest. HTTPRequest calls Waiting
 * first, then exactly one of Success or Failed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class URLRequest {
    public string URL;
    public string fullURL = string.Empty;
    HttpMehod _method;
    private Action<URLRequest> onFailed;
    private Action<URLRequest> onSuccess;
    private Action onWaiting;

    public string errorMessage;
    public int respondCode;
    public string respondText;
    public byte[] respondByteArray;
    public Dictionary<string, object> httpParams;
    public int attempt = 0;

    public URLRequest (string url, Action<URLRequest> success = null, Action<URLRequest> failed = null, Action waiting = null)
	{
		this.URL = url;
        this.onSuccess = success;
        this.onFailed = failed;
        this.onWaiting = waiting;
	}

	/// <summary>
	/// Returns the same object so it can be chained before Send. The HTTP method is set only here.
	/// </summary>
	public URLRequest WithParam(HttpMehod _httpMethod, Dictionary<string, object> _params)
	{
        this.httpParams = _params;
        this._method = _httpMethod;
		return this;
	}
    
    public int timeoutTrigger = 30000;
    public int waitingTrigger = 1000;

    public void Send ()
    {
        Send(waitingTrigger, timeoutTrigger);
    }

    public void Send(int _waitingTrigger, int _timeoutTrigger)
    {
        // Counts every send, including resends of the same object.
        attempt++;
        // Rebuilt from URL and the current params on every send. A null or empty dictionary adds
        // nothing to the URL.
        this.fullURL = this.URL + URLBuilder.BuildQuery(httpParams, true);
        waitingTrigger = _waitingTrigger;
        timeoutTrigger = _timeoutTrigger;
        HTTPRequest.Send(this, _method.ToString());
	}

    public void Success()
    {
        if (onSuccess != null)
        {
            this.onSuccess(this);
        }
    }

    public void Failed(string error)
    {
        // This runs after HTTPRequest has set FAILED, so failure callbacks see -1 instead.
        respondCode = -1;
        this.errorMessage = error;

        if (onFailed != null)
        {
            this.onFailed(this);
        }
    }

    public void Waiting()
    {
        if (onWaiting != null)
        {
            this.onWaiting();
        }
    }
}
