/*
 * Sets tokenSent at start if PlayerPrefs holds a non-empty notification token; otherwise it stays
 * false. Update does nothing.
 */
using UnityEngine;
using GameServices;

public class PushNotificationManager : MonoBehaviour
{
    public static string NOTIFICATION_TOKEN_KEY = "NOTIFICATION_TOKEN_KEY";

    private bool tokenSent;

    void Start()
    {
        tokenSent = false;

        if (string.IsNullOrEmpty(PlayerPrefs.GetString(NOTIFICATION_TOKEN_KEY)) == false)
        {
            tokenSent = true;
        }
    }

    void Update()
    {
    }
} // end PushNotificationManager
