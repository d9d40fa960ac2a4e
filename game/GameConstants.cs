/*
 * Holds the game's shared configuration: design resolution, screen, menu and message ids, host
 * message codes, score and achievement keys, level limits and dress item keys. Most values are
 * mutable static fields read at run time, while the host message and ad module codes are const and
 * so are compiled into the code that uses them. Two static methods at the end report version
 * flags, one of them derived from kTrailVersion.
 */
using System;

public class GameConstants
{
	// Version
	public static bool kTrailVersion = true;

	public static int kTrailLevels = 10;

	// Unity3D Pro
	public static int kUnityPro = 0;

	public static float kDesignWidth = 960;
	public static float kDesignHeight = 640;
	/// <summary>
	/// Computed once during static initialization, 960 / 640 = 1.5; field initializers run in
	/// textual order, so the two fields above must stay declared first, and later changes to them
	/// don't update this value.
	/// </summary>
	public static float kDesignAspect = kDesignWidth / kDesignHeight;

	// Screen
	public static int KScreenCount = 8;

	/// <summary>
	/// Screen ids run from 0 to 7, matching KScreenCount of 8.
	/// </summary>
	public static int KScreenSplash = 0;
	public static int KScreenHome = 1;
	public static int KScreenStage = 2;
	public static int KScreenLevel = 3;
	public static int KScreenGame = 4;
	public static int KScreenOnline = 5;
	public static int KScreenOption = 6;
	public static int KScreenAbout = 7;

	// Technical Specifications
	public static int KScreenResUnknown = 100;

	public static int KScreenRes320480 = 0;
	public static int KScreenRes640960 = 1;
	public static int KScreenRes7681024 = 2;

	// Menu
	public static int KMenuContinue = 256;
	/// <summary>
	/// Menu ids come in blocks of 16 from 256 (0x100): stage at 272, difficulty at 288, in-game
	/// commands from 304, sound and data at 336, rating and follow at 352, close at 368 and dress
	/// at 384.
	/// </summary>
	public static int KMenuPlay = 257;
	public static int KMenuOption = 258;
	public static int KMenuOnline = 259; 
	public static int KMenuBack = 260;
	public static int KMenuAbout = 261;
	public static int KMenuGetFullVersion = 262;
	
	public static int KMenuStage = 272;
	public static int KMenuDifficultyEasy = 288;
	public static int KMenuDifficultyNormal = 289;
	public static int KMenuDifficultyHard = 290;
	public static int KMenuDifficultySurvival = 291;

	public static int KMenuRun = 304;
	public static int KMenuPause = 305;
	public static int KMenuResume = 306;
	public static int KMenuRestart = 307;
	public static int KMenuRestartOnComplete = 308;
	public static int KMenuLevelMenu = 309;
	public static int KMenuNextLevel = 310;
	public static int KMenuAchieveCard = 311;
	public static int KMenuHome = 312;
	public static int KMenuCompleteNot3Star = 313;
	public static int KMenuFailTip = 320;
	public static int KMenuRole = 321;

	public static int KMenuMusicOn = 336;
	public static int KMenuMusicOff = 337;
	public static int KMenuSfxOn = 338;
	public static int KMenuSfxOff = 339;
	public static int KMenuEraseData = 340;
	public static int KMenuRateUs = 352;
	public static int KMenuFollowUs = 353;

	public static int KMenuClose = 368;
	public static int KMenuKnowAndClose = 369;
	
	public static int KMenuDressItem = 384;
	
	// Gomo ad
	public const int GOMO_AD_MODULE_DEFAULT = 3562;
	public const int GOMO_AD_MODULE_FAIL_DIALOG_CLOSE= 4726;
	public const int GOMO_AD_MODULE_PASS_DIALOG_NEXT= 4724;
	public const int GOMO_AD_MODULE_BANNER = 4540;
	
	public const int MSG_START_LOAD_GOMO_AD = 4300;
	public const int MSG_START_SHOW_GOMO_AD = 4301;
	public const int MSG_CHECK_VIDEO_STATE = 4302;
	public const int MSG_SHOW_VIDEO = 4303;
	public const int MSG_VIDEO_READY = 4398;
	public const int MSG_VIDEO_RESULT = 4399;
	
	// Rankings & User Center
	public const int MSG_RANKINGS_DATA_UPDATE = 4401;
	/// <summary>
	/// By name, replies pair with requests, e.g. MSG_RESULT_GET_SERVER_TIME 4497 answers
	/// MSG_GET_SERVER_TIME 4404.
	/// </summary>
	public const int MSG_RANKINGS_UPLOAD = 4402;
	public const int MSG_RANKINGS_UPDATE_INFO = 4403;
	public const int MSG_GET_SERVER_TIME = 4404;
	public const int MSG_EDIT_NICKNAME = 4405;
	public const int MSG_RESULT_EDIT_NICKNAME = 4496;
	public const int MSG_RESULT_GET_SERVER_TIME = 4497;
	public const int MSG_RESULT_RANKINGS_DATA_UPDATE = 4499;
	
	public const int MSG_ON_PAUSE = 12;
	public const int MSG_ON_RESUME = 13;
	public const int MSG_DISMISS_NATIVE_BANNER = 23;
	public const int MSG_ON_BACK_PRESSED_TO_EXIT_VIA_UNITY = 4100;
	/// <summary>
	/// AppUtils.PlayVideo sends this code with one of the FILE_GUIDE_VIDEO names below as its extra
	/// string.
	/// </summary>
	public const int MSG_PLAY_VIDEO = 4101; 
	public const int MSG_SHOW_GOLDEN_FINGER_VIA_UNITY = 4102;
	public const int MSG_EXIT_GAME_VIA_UNITY = 4103; 
	public const int MSG_HANDLE_GOLDEN_FINGER_TO_UNITY = 4104;
	public const int MSG_START_CHECK_UPDATE_FROM_UNITY = 4105;
	public const int MSG_ON_CHECK_UPDATE_TO_UNITY = 4107;
	public const int MSG_BROWSE_MARKET_VIA_UNITY = 4108;
	public const int MSG_SEND_FEEDBACK_VIA_UNITY = 4109;

	public const string FILE_GUIDE_VIDEO_START = "video_start";
	public const string FILE_GUIDE_VIDEO_SPEEDUP = "video_speedup";
	public const string FILE_GUIDE_VIDEO_DOUBLE_JUMP = "video_doublejump";
	public const string FILE_GUIDE_VIDEO_END = "video_end";
	
	// Level
	public static int KMaxLevel = 18;
	public static int KLiteAvailLevel = 6;

	public static int KPowerUpSpeedUpLevel = 2;
	public static int KPowerUpDoubleJumpLevel = 3;

	public static int KSurvivalCheckPointLength = 1000; 

	// Achievements
	public static int KAchieveS1EasyComplete = 0;
	public static int KAchieveS1NormalComplete = 1;
	public static int KAchieveS1HardComplete = 2;
	public static int KAchieveS1Survival8000 = 3;

	public static string KScoreS1Easy = "com.alnetia.chickenrunhd.s1_easy_score";
	public static string KScoreS1Normal = "com.alnetia.chickenrunhd.s1_normal_score";
	public static string KScoreS1Hard = "com.alnetia.chickenrunhd.s1_hard_score";
	public static string KScoreS1Survival = "com.alnetia.chickenrunhd.s1_survival_score";

	public static string KAchieveS1EasyCompleteKey = "com.alnetia.chickenrunhd.s1_easy_complete";
	public static string KAchieveS1NormalCompleteKey = "com.alnetia.chickenrunhd.s1_normal_complete";
	public static string KAchieveS1HardCompleteKey = "com.alnetia.chickenrunhd.s1_hard_complete";
	public static string KAchieveS1Survival8000Key = "com.alnetia.chickenrunhd.s1_survival_8000";

	// Message type
	public static int KMsgUnlockNormal = 1;
	public static int KMsgUnlockHard = 2;
	public static int KMsgUnlockSurvival = 3;
	public static int KMsgUnlockHardAndSurvival = 4;
	public static int KMsgConfirmEraseData = 5;
	public static int KMsgEasyAllComplete = 6;
	public static int KMsgNormalAllComplete = 7;
	public static int KMsgHardAllComplete = 8;
	public static int KMsgGetFullVersion = 9;
	public static int KMsgHowToUnlockDress = 100;
	public static int KMsgUnlockNewDress = 200;

	// Dressing
	public static int KDressCount = 6;

	/// <summary>
	/// Dress item ids index KDressKeys, so ids 0 to 5, the array's six entries and KDressCount must
	/// stay in step.
	/// </summary>
	public static int KDressItemNone = 0;
	public static int KDressItemIndian = 1;
	public static int KDressItemDoctor = 2;
	public static int KDressItemAmerica = 3;
	public static int KDressItemChina = 4;
	public static int KDressItemJapan = 5;
	
	public static string[] KDressKeys = {
		"none",
		"hat_indian_mo",
		"hat_doctor_mo",
		"hat_america_mo",
		"hat_china_mo",
		"hat_japan_mo"
	};
	
	public static Boolean EnableAd()
	{
		// Ads are enabled only when kTrailVersion is false; with its initial value of true this
		// returns false.
		return kTrailVersion ? false : true;
	}
	
	public static Boolean IsLiteVersion()
	{
		// Returns false unconditionally; no field changes it.
		return false;
	}

	public static float KItemBoosterEffectGoneWarningAhead = 3.0f;

	public static string KDefaultAdId = "YOUR_AD_ID";
};
