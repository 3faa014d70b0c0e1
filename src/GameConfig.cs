/*
 * Shared settings for the game: resource path prefixes, string keys, service endpoints, tuning
 * numbers, scene names and classic board rule strings. Most members are const, and C# inlines
 * const values where they are used, so other assemblies referencing them must be recompiled to see
 * a change. Four are static fields instead, set when the class loads.
 */
using UnityEngine;

public static class GameConfig
{
	/// <summary>
	/// Declared static rather than const, so unlike the constants below it can be reassigned while
	/// the game runs.
	/// </summary>
	public static string WEBSERVICE_URL = "http://services.example/cws_develop_services/Services.asmx";
	
	public const string API_BASE_URL = "https://services.example/se_develop_services/SEServices.asmx/";
	
	public const string MORE_GAME_WEBSITE = "http://www.studio.example";
	/// <summary>
	/// The path prefixes end with a slash so a name can be appended without adding a separator.
	/// </summary>
	public const string PREFABS_BASE_PATH = "Prefabs/";
	public const string GUI_PREFAB_BASE_PATH = "Prefabs/GUI/";
	public const string NEWFOOD_PREFAB_BASE_PATH = "Prefabs/Civilization/Spine/";
	public const string GUI_ORTHER_BASE_PATH = "Prefabs/GUI/Other/";

	public const string EFFECT_BASE_PATH = "Prefabs/Effect/";
	public const string ORTHER_BASE_PATH = "Prefabs/Other/";
	public const string CONFIG_PREFABS_BASE_PATH = "Prefabs/Config/";
	public const string NEW_TEXTURE_BASE_PATH = "NewTexture/";
	
	public const string SUPPORT_PREFAB_BASE_PATH = "Prefabs/Support/"; 
	public const string OBSTACLE_PREFAB_BASE_PATH = "Prefabs/Obstacle/"; 

	public const string ACCESS_DATA_KEY = "12";
	public const string sKey = "SECRET_KEY_PLACEHOLDER";

	public const string APPSTORE_URL = "https://itunes.apple.com/us/app/sugar-land-sudoku-quest/id1063627998?ls=1&mt=8";
	public const string APPICON_URL = "https://assets.example/sudokuempiresInfinite/img/cws_icon_200.jpg";

	public const string USER_GLOBAL_ID_KEY = "USER_GLOBAL_ID_KEY";
	public const string USER_FB_FRIEND_ID_LIST_KEY = "USER_FB_FRIEND_ID_LIST_KEY";
	public const string REMOVE_ADS_KEY = "REMOVE_ADS_KEY";
	public const string BOUGHT_PREMIUM_KEY = "BOUGHT_PREMIUM_KEY";
	public const string CREATED_ACCOUNT_ON_SERVER_KEY = "CREATED_ACCOUNT_ON_SERVER_KEY";
	public const string CLICK_ADS_COUNT_KEY = "CLICK_ADS_COUNT_KEY";
	public const string CLICK_INVITE_COUNT_KEY = "CLICK_INVITE_COUNT_KEY";
	public const string LOGIN_USER_ID_KEY = "LOGIN_USER_ID_KEY";
	public const string AUTO_REFILL_LIFE_KEY = "AUTO_REFILL_LIFE_KEY";
	/// <summary>
	/// A one-character string, not a char.
	/// </summary>
	public const string UNLIMITED_LIFE_CHAR = "x";
	public const string LOCAL_TIMER_REMAIN_KEY = "LOCAL_TIMER_REMAIN_KEY";

	public const string FIRST_TIME_PLAY_GAME = "FIRST_TIME_PLAY_GAME";
	public const string SHOW_LOGIN_FB_DIALOG = "SHOW_LOGIN_FB_DIALOG";
	public const string CLICK_ADS_TIME_IN_DAY_KEY = "CLICK_ADS_TIME_IN_DAY_KEY";
	public const string LOCALIZATION_CONFIG_KEY = "LOCALIZATION_CONFIG_KEY";
	public const string SHOW_INVITE_FRIENDS_TIME_IN_DAY_KEY = "SHOW_INVITE_FRIENDS_TIME_IN_DAY_KEY";

	public const string SHOW_ADS_EXP_COUNT = "SHOW_ADS_EXP_COUNT";
	public const string CONFIG_REPLAY_SHOW_ADS_NAME = "ReplayShow";
	public const string CONFIG_EXP_TO_SHOW_ADS_NAME = "ExpShow";
	/// <summary>
	/// These three are static fields, so their values can be changed at run time, unlike the const
	/// members.
	/// </summary>
	public static int LEVEL_NUMBER_TO_SHOW_ADS = 1;
	
	public static int LEVEL_NOT_SHOW_ADS = 20;
	public static int EXP_TO_SHOW_ADS = 49;

	public const string GET_ADS_CONFIG_TIME_SPAN_KEY = "GET_ADS_CONFIG_TIME_SPAN_KEY";
	
	/// <summary>
	/// Float division gives about 1.778.
	/// </summary>
	public const float STANDARD_SCREEN_RATIO = 16.0f/9.0f;
	public const int MIN_EXP = 1000;
	public const float EXP_FACTOR = 1.1f;
	public const float CONNECT_SERVER_TIMEOUT = 60;
	/// <summary>
	/// 1800 seconds is 30 minutes.
	/// </summary>
	public const float MAX_REFILL_LIFE_SECOND = 1800;
	
	public const int FRIENDS_COUNT = 100;
	public const int PAGING_COUNT = 50;
	public const int WATCH_ADS_COUNT = 99999;
	public const int INVITE_FRIEND_COUNT = 100;
	public const int BUY_GEM_COUNT = 50;
	public const int GEM_UNIT = 5;
	public const int LIFE_UNIT = 5;
	public const int FREE_LIFE_UNIT = 5;
	public const int MAX_MOVE = 5;

	public const int MAX_INVITABLE_FRIEND_COUNT = 40;
	public const int CLICK_AD_NUMBER_TO_SHOW_SUGGESTION = 7;
	public const int LEVEL_SHOW_RATE_US_DIALOG = 79;
	public const int LEVEL_SHOW_REMOVE_ADS_DIALOG = 50;
	public const int LEVEL_SHOW_INVITE_FRIEND_DIALOG = 7;
	
	public const int LOCALIZATION_LANGUAGE_NUMBER = 11;
	public const int BONUS_SCORE_TEXT_FONT_SIZE = 70;
	public const float TIME_TO_SHOW_INVITE_FRIEND_DIALOG = 23;

	public const int LEVEL_LOCKED = -1;

	/// <summary>
	/// Nested so scene names read as GameConfig.SceneName.HOME and GameConfig.SceneName.PLAY.
	/// </summary>
	public static class SceneName
	{
		public const string HOME = "Home";
		public const string PLAY = "Play";
	}

	/// <summary>
	/// These prefixes carry no separator, unlike MECHANIC_KEY_PREFIX and
	/// MECHANIC_UNLOCK_STATUS_KEY_PREFIX below, which end in an underscore.
	/// </summary>
	public const string STAR_LEVEL_KEY_PREFIX = "starLevel";
	public const string STORY_LEVEL_RULE_KEY_PREFIX = "storyLevelRule";
	public const string STORY_LEVEL_BEST_SCORE_KEY_PREFIX = "storyLevelBestScore";

	public const int MAGIC_GLOBE_SCORE_BONUS = 1000;
	/// <summary>
	/// How long each combo score shows; the helpers wait this long per combo after a placement.
	/// </summary>
	public const float DISPLAY_COMBO_SCORE_TIME = 1.1f;

	public const int MECHANIC_COUNT = 7;
	public const int LEVEL_NUMBER_EACH_MECHANIC = 160;
	public const int LEVEL_NUMBER_OF_CLASSIC_MECHANIC = 200;

	public const float TEXT_EFFECT_APPEAR_TIME = 0.6f;
	public const string MECHANIC_KEY_PREFIX = "KEY_MECHANIC_";
	public const string EPISODE_CONFIG_VERSION_KEY = "EPISODE_CONFIG_VERSION_KEY";
	public const string MECHANIC_UNLOCK_STATUS_KEY_PREFIX = "MECHANIC_UNLOCK_STATUS_";

	/// <summary>
	/// Each rule lists groups separated by '|', and each group joins 'a,b' coordinate pairs with
	/// '+'. This 4x4 rule has four groups, each covering a 2x2 block of cells.
	/// </summary>
	public const string MECHANIC_CLASSIC_RULE_4X4 = "0,0+0,1+1,1+1,0|2,0+3,0+2,1+3,1|0,2+1,2+0,3+1,3|2,2+3,2+2,3+3,3";
	/// <summary>
	/// Six groups of six pairs; within each group the first number spans two values and the second
	/// three, e.g. 0–1 by 0–2.
	/// </summary>
	public const string MECHANIC_VERTICAL_CLASSIC_RULE_6X6 = "0,0+0,1+0,2+1,0+1,1+1,2|2,0+2,1+2,2+3,0+3,1+3,2|4,0+4,1+4,2+5,0+5,1+5,2|0,3+0,4+0,5+1,3+1,4+1,5|2,3+2,4+2,5+3,3+3,4+3,5|4,3+4,4+4,5+5,3+5,4+5,5";
	/// <summary>
	/// Swapping the two numbers in each pair gives the same set of groups as the vertical rule:
	/// here the first number spans three values and the second two.
	/// </summary>
	public const string MECHANIC_HORIZONTAL_CLASSIC_RULE_6X6 = "0,0+1,0+2,0+0,1+1,1+2,1|3,0+4,0+5,0+3,1+4,1+5,1|0,2+1,2+2,2+0,3+1,3+2,3|3,2+4,2+5,2+3,3+4,3+5,3|0,4+1,4+2,4+0,5+1,5+2,5|3,4+4,4+5,4+3,5+4,5+5,5";
}
