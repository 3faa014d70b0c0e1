/*
 * Holds the game's fixed numbers and player-facing text as public constants. These cover three
 * level numbers tied to particular tutorials, the speech lines for each tutorial, dialog and shop
 * messages, login and network error messages, and the labels shown in the game screen. One packed
 * string also describes the basic tutorial's board. Because every member is a const, the compiler
 * copies each value into the code that uses it, so a change here only takes effect in code that is
 * rebuilt.
 */
using UnityEngine;

public class TutorialConst
{
    /// <summary>
    /// Only the ice, portal and globe tutorials have a level number in this class; the other
    /// tutorials have speech text only.
    /// </summary>
    public const int LEVEL_SHOW_ICE_TUTORIAL = 4;
    public const int LEVEL_SHOW_PORTAL_TUTORIAL = 10;
    public const int LEVEL_SHOW_GLOBE_TUTORIAL = 22;

    /// <summary>
    /// States in one line the three rules that the basic tutorial speeches below teach one at a
    /// time: rows, columns and colour groups.
    /// </summary>
    public const string MESSAGE_NOT_CORRECT = "No repeating candy on any column, row or close group.";

    public const string BASIC_TUTORIAL_SPEECH_1 = "Unique candies each row. No repeating candy on any row.";
    public const string BASIC_TUTORIAL_SPEECH_2 = "Unique candies each column. No repeating candy on any column.";
    public const string BASIC_TUTORIAL_SPEECH_3 = "Unique candies each color group. No repeating candy on any color group.";
    public const string BASIC_TUTORIAL_TRY_SPEECH = "Easy, right? Let’s see if you can do that again!";
    public const string BASIC_TUTORIAL_FINISHED_SPEECH = "Congratulation, you have finished tutorial!";

    public const string BASIC_TUTORIAL_CONFIRMATION = "Watch tutorial before starting the game?";

    /// <summary>
    /// Holds nine entries separated by '|', each made of five ':'-separated fields. The first two
    /// fields run through every pair from 0 to 2, so the entries cover a 3 by 3 grid once each. The
    /// next two fields are numbers from 1 to 3, and the last is True or False. In 1:2:2:1:False,
    /// for example, the first two fields are 1 and 2. Edits must keep this layout in every entry.
    /// </summary>
    public const string BASIC_TUTORIAL_CONFIG = "0:0:2:3:False|0:1:1:3:True|0:2:3:1:True|1:0:1:2:True|1:1:3:3:False|1:2:2:1:False|2:0:3:2:False|2:1:2:2:True|2:2:1:1:False";

    public const string PORTAL_TUTORIAL_SPEECH = "Place a candy inside the portal to duplicate it.";

    public const string SWEET_TOOTH_TUTORIAL_SPEECH_1 = "Samael’s favourite candy is some where in highlighted area.";
    public const string SWEET_TOOTH_TUTORIAL_SPEECH_2 = "Use logic to help him to find it!";

    public const string BUBBLE_WIZARD_TUTORIAL_SPEECH_1 = "Only one of these bubbles holds the correct candy inside.";
    public const string BUBBLE_WIZARD_TUTORIAL_SPEECH_2 = "Use Sudoku logic to help the Wizard pop the correct bubble!";

    public const string PIRATE_WITCH_TUTORIAL_SPEECH_1 = "Black Hat can give you hint about the location of her treasure";
    public const string PIRATE_WITCH_TUTORIAL_SPEECH_2 = "Place a candy on the location of the treasure chest to claim the treasure";

    public const string MAGIC_GLOBE_TUTORIAL_SPEECH_1 = "Magic globes indicate the position of a particular candy on the table.";
    /// <summary>
    /// The colour and the distance are written into the text itself, not taken from any value.
    /// </summary>
    public const string MAGIC_GLOBE_TUTORIAL_SPEECH_2 = "This magic globe indicates there is a Yellow candy from 2 squares away.";
    public const string MAGIC_GLOBE_TUTORIAL_SPEECH_3 = "Only 1 hint is correct. Use Sudoku logic to find the correct hint.";
    public const string MAGIC_GLOBE_EXPLANATION = "You need to clear the globe first.";

    public const string SLOT_WHEEL_TUTORIAL_SPEECH_1 = "Get Cosmo candies he is craving for!";

    public const string ICE_TUTORIAL_SPEECH_1 = "The number on each ice cube indicates how many moves left till it melts.";

    public const string COLLECT_MORE_STARS_DIALOG_MESSAGE = "Collect more stars to unlock this pack.";
    public const string COLLECT_MORE_STARS_NEXT_DIALOG_MESSAGE = "Collect more stars to unlock next pack.";
    public const string COMPLETE_PACK_DIALOG_MESSAGE = "You have completed this pack.";
    public const string RATE_US_DIALOG_MESSAGE = "Rate us on Appstore?";
    public const string REMOVE_ADS_DIALOG_MESSAGE = "Remove Ads?";
    public const string SHOP_PURCHASE_SUCCESS_DIALOG_MESSAGE = "Purchase successfully!";
    public const string SHOP_REMOVE_ADS_SUCCESS_DIALOG_MESSAGE = "Remove Ads successfully!";
    public const string SHOP_BUY_PREMIUM_SUCCESS_DIALOG_MESSAGE = "Remove Ads and unlock packages successfully!";
    public const string SHOP_RESTORE_SUCCESS_DIALOG_MESSAGE = "Restore successfully!";
    public const string SHOP_RESTORE_FAILED_DIALOG_MESSAGE = "Restore failed!";
    public const string SHOP_REMOVE_ADS_TITLE = "Remove Ads";
    public const string SHOP_PREMIUM_TITLE = "Unlock All Packs + Remove Ads";

    public const string LOGIN_FAILED_DIALOG_MESSAGE = "Login failed! please try again.";
    public const string LOGOUT_SUCCESS_DIALOG_MESSAGE = "Logout successfully!";
    public const string LOGOUT_FAILED_DIALOG_MESSAGE = "Logout failed! please try again.";
    public const string USER_NOT_LOGIN_FACEBOOK_YET_MESSAGE = "Login Facebook to enter Tournament";
    public const string SERVER_TIME_OUT_ERROR_MESSAGE = "Connect to server time out.";
    public const string SERVER_CONNECTION_FAILED_MESSAGE = "Connect to server failed!";
    public const string NETWORK_NOT_AVAILABLE_MESSAGE = "Network is not available.";

    /// <summary>
    /// The count of 3 stars is fixed in the text.
    /// </summary>
    public const string GAMEOVER_DIALOG_MESSAGE = "You have lost all 3 stars";
    
    public const string GAME_UI_LEVEL_TEXT = "Stage";
    public const string GAME_UI_SCORE_TEXT = "Score";

    /// <summary>
    /// The three parts are joined with no space or newline between them, giving one line: "-Save
    /// data across all devices,-Play with friends,-Enable social features". Concatenating constant
    /// strings is done at compile time, so the result is still a valid const.
    /// </summary>
    public const string LOGIN_FB_SUGESTION_DIALOG_MSG = "-Save data across all devices,"
        +"-Play with friends,"
        +"-Enable social features";
    public const string LOGIN_FB_CONFIRM_DATA_DIALOG_MSG = "Your data will be synced with the data from your Facebook account. Confirm?";
}
