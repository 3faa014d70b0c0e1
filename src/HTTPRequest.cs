/*
 * Runs one URLRequest as a coroutine on a throwaway GameObject. Each read of instance creates a
 * new object, so every Send gets its own host. That host destroys itself after the request's
 * callbacks have run.
 */
using UnityEngine;
using System.Collections;

public class HTTPRequest : MonoBehaviour {

    private static HTTPRequest instance {
        get {
            GameObject _object = new GameObject("[HTTPRequest]");
            return _object.AddComponent<HTTPRequest>();
        }
    }

    public static void Send(URLRequest requestHandler, string method) {
        instance.Request(requestHandler, method);
    }

    public void Request (URLRequest requestHandler, string method){
        StartCoroutine(_Request(requestHandler, method));
    }

    IEnumerator _Request(URLRequest requestHandler, string method)
    {
        requestHandler.Waiting();


        WWW request;
        // Only the exact string POST sends a form built from httpParams; any other method becomes
        // a GET. The same params are already in the query of fullURL as well.
        if (method == "POST")
	    {
            WWWForm _form = new WWWForm();

            if (requestHandler.httpParams != null)
            {
                foreach (var key in requestHandler.httpParams)
                {
                    _form.AddField(key.Key, key.Value.ToString());
                }
            }

            request = new WWW(requestHandler.fullURL, _form.data, _form.headers);
	    }
        else
	    {
            request = new WWW(requestHandler.fullURL);
	    }

        // Polls once per frame until the request finishes or fails, with no timeout here.
        while (!request.isDone && request.error == null)
        {
            yield return null;
        }

        if (request.error != null)
        {
            Debug.LogError("Error: " + request.error);

            requestHandler.errorMessage = request.error;
            // URLRequest.Failed then overwrites this code with -1.
            requestHandler.respondCode = HTTPErrorCode.FAILED;
            requestHandler.Failed(request.error);
        }
        else
        {
            requestHandler.respondCode = HTTPErrorCode.OK;
            requestHandler.respondByteArray = request.bytes;
            requestHandler.respondText = request.text;
            requestHandler.Success();
        }

        request.Dispose();
        // Destroying the host object also ends this component.
        Destroy(gameObject);
    }
}
