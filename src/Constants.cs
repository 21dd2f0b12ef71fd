/*
 * Central store of shared values: build and version strings, service keys, scene controller names,
 * resource paths, save-data keys, swipe and physics tuning, game limits, prices, per-stadium
 * tables and UI text. Most members are const. The arrays, the dictionary and the version strings
 * are static fields, so their contents can change at run time. The per-stadium arrays are parallel
 * and must keep the same stadium order.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Constants
{
	/// <summary>
	/// These version strings are static fields, not const, so code can reassign them at run time.
	/// </summary>
	public static string BUNDLE_VERSION = "v1.5";
	public static string BUNDLE_SHORT_VERSION = "1.5";
	public static string BUILD_VERSION_INT = "20";
	/// <summary>
	/// Takes its value from the DEFAULT_DATA_VERSION const further down. A const is fixed at
	/// compile time, so declaration order does not matter here.
	/// </summary>
	public static string APP_VERSION = DEFAULT_DATA_VERSION;
	public static string APP_STORE_URL = "market://details?id=com.example.slamcity";
	public static string GPLAY_BASE64_PUB_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	public const string FLURRY_APIKEY_IPHONE = "YOUR_FLURRY_IPHONE_API_KEY";
	public const string FLURRY_APIKEY_ANDROID = "YOUR_FLURRY_ANDROID_API_KEY";
	public static bool BUILD_ENTERPRISE = false;

	public const string CONTROLLER_SPLASHSCREEN = "SplashScreenLoader";
	public const string CONTROLLER_GAMEDATA = "GameDataLoader";
	public const string CONTROLLER_HOME = "HomeScreenLoader";
	public const string CONTROLLER_GAME = "GameScreenLoader";
	
	public const string PREFAB_GAMESCREEN_BALL = "Prefabs/GameScreen/Ball";
	public const string PREFAB_GAMESCREEN_SWIPELINE = "Prefabs/GameScreen/SwipeLine";
	public const string PREFAB_GAMESCREEN_LEVELBOUNDS = "Prefabs/GameScreen/LevelBounds";
	public const string PREFAB_GAMESCREEN_TIMESCALECONTROLLER = "Prefabs/GameScreen/TimeScaleController";
	public const string PREFAB_GAMESCREEN_DISTANCEDISPLAY = "Prefabs/GameScreen/DistanceDisplay";
	public const string PREFAB_GAMESCREEN_SCOREBOARD = "Prefabs/GameScreen/ScoreBoard";
	public const string PREFAB_CARD = "Prefabs/Card/CardView";
	public const string PREFAB_CARDPACK = "Prefabs/Card/CardPackView";
	public const string PREFAB_BOOST = "Prefabs/Card/BoostView";
	public const string PREFAB_DEBUG = "Prefabs/Debug/Debug";

	//save data
	public const string PK_MAP_LEVEL_ID 		= "CurrentMapLevel";
	public const string PK_STADIUM_ID			= "CurrentStadium";
	public const string PK_GAME_ID				= "CurrentGame";
	public const string PK_PREV_STADIUM_UNLOCKED= "PrevStadium";
	public const string PK_PREV_GAME_UNLOCKED	= "PrevGame";
	public const string PK_OPEN_ON_STARTUP_EVENTS_OVERLAY = "OpenOnStartUpEventsOverlay";

	//BACKGROUND
	public const string BG_DEFAULT = "Images/Background/Default";
	public const string BG_CYVERA = "Images/Background/CYVERASplash";
	public const string BG_RALTARA = "Images/Background/RALTARASplash";

	//RARITY INDICATOR
	public const string PATH_CARD_RARITY = "Images/Icons/RarityIndicator/";

	public const int MAX_SWIPELINE_PTS = 20;
	public const float SWIPE_SCALE = 120.0f;
	public const float SWIPE_SMOOTH_FACTOR = 0.7f;

	public const float SPLASHSCREEN_TIMER = 2.5f;
	public const float MIN_LOADSCREEN_DISPLAY = 1.0f;
	public const float ANIMATED_OVERLAY_CLOSE_DURATION = 0.16f;
	public const float FASTFORWARD_TIMESCALE = 1.5f;

	public const float BALL_MAX_CONTACT_TIME = 1000000000;
	public const float MIN_SPEEDSQR = 1f;

	/// <summary>
	/// Both members share the value 5, so converting 5 back to a name cannot tell them apart.
	/// </summary>
	public enum MiscCoinReward : int
	{
		LoginCyvera = 5,
		LoginFb = 5,
	}
	
	public const float PIXELPERM = 64f;
	/// <summary>
	/// Equals 1 / PIXELPERM, that is 1/64 = 0.015625, so the two must change together.
	/// </summary>
	public const float MPERPIXEL = 0.015625f;
	public const int LEVEL_HEIGHT_IN_PIXELS = -16000;
	
	// Use to scale the world from pixels to meters
	public const float WORLD_ADJUST_RATIO = 100f;
	public const float WORLD_ADJUST_POSX = 512f;
	public const float WORLD_ADJUST_POSY = 128f;
	public const float GRAVITY = 6.2720003f;

	// -- Game Related Variables --
	public const float GAME_SELECT_RECT_WIDTH = 2770.0f;
	/// <summary>
	/// Matches the six entries of STADIUM_ID, of each per-stadium array and of the rows of
	/// LVL_STAGE. Adding a stadium means extending all of them in the same order.
	/// </summary>
	public const int MAX_STADIUM = 6;
	/// <summary>
	/// LVL_STAGE splits these 20 games into four level files per stadium, five games each.
	/// </summary>
	public const int MAX_GAME_PER_STADIUM = 20;
	public const int MAX_STARS = 3;

	/// <summary>
	/// CARD_COUNT and CARD_MAX both hold 24, and BOOST_COUNT and BOOSTER_MAX both hold 13. They are
	/// separate constants, so changing one leaves its twin as it was.
	/// </summary>
	public const int CARD_COUNT = 24;
	public const int CARD_LEVEL_MAX = 3;

	public const int PACK_COUNT = 4;

	public const int CARD_BOOST_COUNT = 6;
	public const int BOOST_COUNT = 13;


	public const int SERVER_TIMEOUT = 60;
    public const int SYNC_OFFER_TICK_MAX = 5;
    public const string SYNC_OFFER_TITLE = "SAVE BACKUP";
    public const string SYNC_OFFER_MESSAGE = "It's been a while since your last sync. Would you like to perform one now to ensure your progress isn't lost?";
    public const string SYNC_OFFER_SETTINGS_MESSAGE = "You can manually save your progress to the server via the Sync button.";

	public const int MAX_CHALLENGES = 3;

	public const float CHALLENGE_NOTIF_DISPLAY_TIME = 3.0f;
	public const string PK_CHALLENGE_NOTIF = "ChallengeNotifDisplay";

	/// <summary>
	/// In Unity canvas sorting higher values draw on top, so the loading layer covers the HUD,
	/// which covers overlays.
	/// </summary>
	public const int SORTORDER_OVERLAY = 100;
	public const int SORTORDER_HUD = 200;
	public const int SORTORDER_LOADING = 300;

	public const string DEFAULT_DATA_VERSION = "1.0";
	public const int CARD_MAX = 24;
	public const int BOOSTER_MAX = 13;
	public const float GRAVITY_MULT = 0.102f;
	
	public const string TAG_BALL = "Ball";
	
	public const string LEVELFILE_NYC01 = "Level_NYC01";
	

	/// <summary>
	/// Its values 0 to 5 line up with the positions in the six-entry stadium arrays below; for
	/// example "detroit" gives 2, the third entry.
	/// </summary>
	public static Dictionary<string, int> STADIUM_ID = new Dictionary<string, int>()
	{
		{"new_york", 0 },
		{"chicago", 1 },
		{"detroit", 2 },
		{"texas", 3 },
		{"sf", 4 },
		{"philly", 5}

	};

	public static string[] STADIUM_NAME = new string[] {"Yankee Stadium", "Wrigley Field", "Comerica Park", "Globe Life Park", "AT&T Park", "Citizens Bank Park"};
	public static string[] STADIUM_LOGO_PATH = new string[] {"Images/Stadiums/NewYork/NewYork_logo", 
															 "Images/Stadiums/Chicago/Cubs_logo",
															 "Images/Stadiums/Detroit/Detroit_logo",
															 "Images/Stadiums/Texas/Texas_logo",
															 "Images/Stadiums/SanFrancisco/Giants_logo",
															 "Images/Stadiums/Philadelphia/Phillies"};
	public static string[] STADIUM_BANNER_PATH = new string[] {"Images/Stadiums/NewYork/stadium_yankee", 
															 "Images/Stadiums/Chicago/stadium_wrigley",
															 "Images/Stadiums/Detroit/stadium_comericaPark",
															 "Images/Stadiums/Texas/stadium_rangers",
															 "Images/Stadiums/SanFrancisco/stadium_at&tPark",
															 "Images/Stadiums/Philadelphia/stadium_citizenBankPark"
																};

	// -- Price Variables --
	public static int[] COST_UNLOCK_STADIUM = new int[] {0, 70, 75, 80, 85, 90};
	/// <summary>
	/// Both unlock arrays hold 0 at index 0 and then rise by 5 per stadium, so index 3 holds cost
	/// 80 and stars 40.
	/// </summary>
	public static int[] STAR_UNLOCK_STADIUM = new int[] {0, 30, 35, 40, 45, 50};

	public static int[] UNLOCK_PRICE = new int[] {30, 100};
	public static float REPLAY_LEVEL_REWARD_MULTIPLIER = 0.75f;

	// -- Other Variables --
	public static string[] STADIUMS = new string[] { "NYC", "Chicago", "Detroit", "Texas", "SF", "Philly", };
	/// <summary>
	/// Rows follow stadium order, and each of the four columns names one level file covering five
	/// of the 20 games.
	/// </summary>
	public static string[,] LVL_STAGE = new string[,] {
		// New Yankee
		{"Level_NY_Stage01-05", "Level_NY_Stage06-10", "Level_NY_Stage11-15", "Level_NY_Stage16-20"},
		// Wrigly Field
		{"Level_Chicago_Stage01-05", "Level_Chicago_Stage06-10", "Level_Chicago_Stage11-15", "Level_Chicago_Stage16-20"},
		// Comeirca Park
		{"Level_Detroit_Stage01-05", "Level_Detroit_Stage06-10", "Level_Detroit_Stage11-15", "Level_Detroit_Stage16-20"},
		// Globe Life Park
		{"Level_Texas_Stage01-05", "Level_Texas_Stage06-10", "Level_Texas_Stage11-15", "Level_Texas_Stage16-20"},
		// AT&T Park
		{"Level_SF_Stage01-05", "Level_SF_Stage06-10", "Level_SF_Stage11-15", "Level_SF_Stage16-20"},
		// Citizens Bank Park
		{"Level_Philly_Stage01-05", "Level_Philly_Stage06-10", "Level_Philly_Stage11-15", "Level_Philly_Stage16-20"}
	};

	/// <summary>
	/// CARD_RANK_ICON and CARD_RARITY are parallel four-entry arrays, so index 2 pairs
	/// "ball_silver" with "rare".
	/// </summary>
	public static string[] CARD_RANK_ICON = new string[] {"ball_green", "ball_blue", "ball_silver", "ball_gold"};
	public static string[] CARD_RARITY = new string[] {"common", "uncommon", "rare", "legendary"};

	public static int[] ONBOARDING_FREE_CARDS = new int[] {1, 6, 13};

	// --strings--
	public const string STRING_PACK_CONFIRMATION_PREBUY = "Are you sure you want to buy a";
	/// <summary>
	/// The two prefixes differ only by "a" versus "an", so a caller picks one by whether the next
	/// word starts with a vowel.
	/// </summary>
	public const string STRING_PACK_CONFIRMATION_PREBUY_VOWEL = "Are you sure you want to buy an";
	public const string STRING_PACK_WARNING_NOBUCKS = "You don't have enough MLBucks to purchase this pack, would you like to go to the shop to purchase more MLBucks?";
	public const string STRING_PACK_WARNING_NOCOINS = "You don't have enough Coins to purchase this pack, would you like to go to the shop to purchase more Coins?";


	//############################################
	// Save Data Constants 
	public const string SAVE_DATA_DIRECTORY = "/SaveData";

	//############################################
	// Used for lerping
	public const float LERP_DELTA = 0.05f;
}
