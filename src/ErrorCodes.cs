/*
 * Maps numeric result codes to message text for the user. The codes fall in ranges: general codes
 * below 100, Facebook and friend codes in the 100s, character purchase codes in the 500s, and the
 * connection code at 601.
 */
using System.Collections.Generic;

public static class ErrorCodes
{
    public const string ERROR_STRING = "ERROR";
    public static int ERROR_SUCCESS = 0;
    public static int ERROR_DEVELOPER_INVALID = 1;
    public static int ERROR_GENERAL = 2;
    public static int ERROR_FACEBOOK_ID_INVALID = 101;
    public static int ERROR_FACEBOOK_FRIEND_ID_INVALID = 102;
    public static int ERROR_FRIEND_COUNT_INVALID = 103;
    public static int ERROR_CHARACTER_DISABLE = 501;
    public static int ERROR_CHARACTER_NOT_BOUGHT = 502;
    public static int ERROR_CHARACTER_BUY_NOT_ENOUGH_MONEY = 503;
    public static int ERROR_CHARACTER_BUY_ALREADY = 504;
    public static int ERROR_INTERNET_CONNECTION = 601;
    /// <summary>
    /// The keys are read from the static int fields when the type initializes, so reassigning a
    /// field later no longer matches its entry. Adding a code needs both a field and an entry here,
    /// and two equal codes would make the Add behind this initializer throw during type
    /// initialization.
    /// </summary>
    public static Dictionary<int, string> ERRORTABLE = new Dictionary<int, string>() { 
        { ERROR_SUCCESS, "The operation completed successfully."},
        { ERROR_DEVELOPER_INVALID, "Develop Key is invalid, please ask admin to get one."},
        { ERROR_GENERAL, "General Error"},
        { ERROR_FACEBOOK_ID_INVALID, "Facebook ID is invalid."},
        { ERROR_FACEBOOK_FRIEND_ID_INVALID, "Friend List ids is not corrected"},
        { ERROR_FRIEND_COUNT_INVALID, "Max number of friend is not correct, must be greater than 0"},
        { ERROR_CHARACTER_DISABLE, "Selected character is disabled."},
        { ERROR_CHARACTER_NOT_BOUGHT, "Selected character has not bought. Please buy it first"},
        { ERROR_CHARACTER_BUY_NOT_ENOUGH_MONEY, "Not enought money to buy this item."},
        { ERROR_CHARACTER_BUY_ALREADY, "This Item has bought."},
        { ERROR_INTERNET_CONNECTION, "Internet connection has problems."}
    };
}
