/// <summary>
/// Groups the access key, secret key, in-app server address and per-platform ad unit and app
/// identifiers for several ad networks. These are static fields rather than constants, so any code
/// can reassign them at run time.
/// </summary>
public static class ServerConstants
{
    public static string ACCESS_DATA_KEY = "12";
    public static string sKey = "YOUR_SECRET_KEY";
    public static string SERVER_INAPP = "https://inapp-server.example/inappservices/mc";

    public static string GOOGLEADS_ANDROID_INITIASTE_KEY = "???";
    public static string GOOGLEADS_IOS_INITIASTE_KEY = "??";

    public static string GOOGLEADS_ANDROID_VIDEO_KEY = "???";
    public static string UNITY_ADS_ANDROID_GAMEID = "???";

    public static string GOOGLEADS_IOS_VIDEO_KEY = "YOUR_GOOGLEADS_IOS_VIDEO_UNIT_ID";
    public static string UNITYADS_IOS_GAME_ID = "YOUR_UNITYADS_IOS_GAME_ID";
    public static string CHARTBOOST_ADS_IOS_APPID = "YOUR_CHARTBOOST_IOS_APP_ID";
    public static string CHARTBOOST_ADS_IOS_SINNATURE = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";

}
