using UnityEngine;

// convenient class for defining the name keys using in game data storage and play prefs
public class GameDataDef {
	// chicken
	public const string DEFAULT_CHICKEN = "normal";					
	/// <summary>
	/// Key under which the selected chicken is stored; DEFAULT_CHICKEN is the value when nothing
	/// has been chosen.
	/// </summary>
	public const string KEY_CHICKEN = "chicken";					
	public const string KEY_CHICKENS_PURCHASED = "chickens_purchased";

	// key for role levels stored in play pref
	public const string KEY_ROLE_LEVELS = "role_levels";
	
	// key for property values stored in play pref
	public const string KEY_COIN = "coin";
	public const string KEY_GEM = "gem";
	public const string KEY_LIFE = "life";
	/// <summary>
	/// Kept next to KEY_LIFE, apparently for timing life refills.
	/// </summary>
	public const string KEY_LIFE_LAST_START_TIME = "life_last_start_time";

	// level
	public const string KEY_LEVEL_CURRENT = "level_current";	
	public const string KEY_LEVEL_COMPLETE = "level_complete";	
	public const string KEY_LEVEL_BEST_SCORES = "level_best_scores";
	public const string KEY_LEVEL_BEST_TIME = "level_best_time";	
	public const string KEY_LEVEL_ACHIEVE_STARS = "level_achieve_stars";
	public const string KEY_LEVEL_STATUS = "level_status";
	/// <summary>
	/// Holds a server time, so it should not be compared with device clock times stored under other
	/// keys.
	/// </summary>
	public const string KEY_LEVEL_COMPLETE_AT_SERVER_TIME = "level_complete_at_server_time";
	public const string KEY_LEVEL_TOTAL_STARS = "level_total_stars";

	// guides
	public const string KEY_HAVE_GUIDED_START = "have_guided_start";
	/// <summary>
	/// The identifier differs from the stored string ("have_guide_" rather than "have_guided_");
	/// the string is what is saved, so renaming either one changes which saved value is read.
	/// </summary>
	public const string KEY_HAVE_GUIDED_CHESTS_OPEN_NOW = "have_guide_chest_open_now";
	public const string KEY_HAVE_GUIDED_CLOTHES = "have_guided_clothes";
	public const string KEY_HAVE_GUIDED_ROLE = "have_guided_role";
	public const string KEY_HAVE_GUIDED_SPEED_UP = "have_guided_speed_up";
	public const string KEY_HAVE_SHOW_VIDEO_SPEED_UP = "have_show_video_speed_up";
	public const string KEY_HAVE_GUIDED_DOUBLE_JUMP = "have_guided_double_jump";
	public const string KEY_HAVE_SHOW_VIDEO_DOUBLE_JUMP = "have_show_video_double_jump";
	public const string KEY_GUIDE_LEVEL = "guide_level";

	//player nickname
	public const string KEY_NICKNAME = "nickname";

	/// <summary>
	/// Clothes slot names, not storage keys; they name the part a piece of clothing fills.
	/// </summary>
	public const string CLOTHES_HAT = "hat";				//帽子
	public const string CLOTHES_GLASSES = "glasses";		//眼镜
	public const string CLOTHES_TSHIRT = "tshirt";			//T恤
	public const string CLOTHES_SUIT = "suit";				//套装
	public const string CLOTHES_NO_HAIR = "no_hair";		//光头

	//suit
	public const string KEY_UNLOCK_SUIT = "suit_unlock";    //套装解锁信息
	public const string KEY_SUIT_SET_RED_DOT = "suit_set_red_dot";  //套装是否拥有红点

	/// <summary>
	/// Setting keys for the sound and music switches; renaming them resets players' settings.
	/// </summary>
	public const string SETTING_SOUND = "setting_sound_switch";
    public const string SETTING_MUSIC = "setting_music_switch";

	public const string KEY_PRODUCT_VIP = "vip";			//VIP
	public const string KEY_PRODUCT_PACK = "pack";			//PACK

	/// <summary>
	/// Purchase product and time are stored under separate keys, so they must be written together
	/// to stay paired.
	/// </summary>
	public const string KEY_PURCHASE_PRODUCT ="purchase_product";  //the purchased product gameid 
	public const string KEY_PURCHASE_TIME = "purchase_time";		// the purchased time

	public const string KEY_GAME_COMPLETE_CHEST = "complete_and_get_chest";
	public const string KEY_GET_CHESTS = "get_chests";				//获得过的宝箱统计

	public const string KEY_TOTAL_REWARD_CHEST_COUNT = "total_reward_chest";	//total get chests

	public const string KEY_COMPLETE_NOT_3_STAR_TIP_TIME = "complete_not_3_star_tip_time"; //the last time show complete tip
	public const string KEY_LEVEL_MAP_UPGRADE_TIP_TIME = "level_map_upgrade_tip_time"; //the last time show level map tip

	public const string KEY_UPDATE_TIP_TIME = "update_tip_time";					//the last tip get better 

	public const string KEY_FIRST_RUN_TIME = "first_run_time";						//the first run time

	public const string KEY_RATE_TIP_SHOW_COUNT = "rate_tip_show_count";			//show rate tip count
	public const string KEY_RATE_TIP_LAST_SHOW_TIME = "rate_tip_last_show_time";	//last show rate tip time
}
