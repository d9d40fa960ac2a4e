/*
 * Gathers resource folder prefixes, asset paths and data sheet names as compile-time constants.
 * Values ending in "/" are folder prefixes with a file name appended; the others name a single
 * asset or sheet.
 */
using UnityEngine;

public class ResourceDef {

    // define common path and keys
    public const string SHEET_DIR = "Excel2Json/";
    public const string ANIM_DIR = "Animation/";
	public const string EXCEL_KEY = "excel";
	/// <summary>
	/// Aliases the storage key from GameDataDef, so both classes share one string.
	/// </summary>
	public const string KEY_LIFE = GameDataDef.KEY_LIFE;

	public const string ISLAND_SHEET = "level_config_Islands";
	public const string LEVELS_SHEET = "level_config_Levels";
	public const string GENERAL_DIALOG = "Dialog/GeneralDialog";
	/// <summary>
	/// Lies inside the folder given by ISLAND_DIR.
	/// </summary>
	public const string ISLAND_PREFAB = "UIRes/Island/IslandFrame";
    public const string NORMALCLOTHES_PREFAB_PATH = "NormalClothes/";
	
	// level prefab (the order must not be changed)
	public static readonly string[] LEVEL_PREFABS = {
		"UIRes/Island/LevelLocked",
		"UIRes/Island/LevelNotCompleted",
		"UIRes/Island/LevelCompleted",
		"UIRes/Island/LevelChestLocked",
		"UIRes/Island/LevelChestNotCompleted",
		"UIRes/Island/LevelChestCompleted"
	};

	// common
	public const string COMMON_DIR = "UIRes/Common/";	
    
	// home
    public const string HOME_DIR = "UIRes/Home/";
	
	// level map
    public const string LEVEL_MAP_DIR = "UIRes/LevelMap/";
	/// <summary>
	/// The island prefabs above are all under this folder.
	/// </summary>
	public const string ISLAND_DIR = "UIRes/Island/";
	public const string PLATFORM_PATTERN_SHEET = "difficulty_Sheet1";
	public const string LEVEL_DIFFICULTY_SHEET = "difficulty_Sheet2";
	
    // shop
    public const string SHOP_DIR = "UIRes/Shop/";
    
	// clothes
    public const string CLOTHES_DIR = "UIRes/Clothes/";
    
	// chicken
    public const string CHICKEN_DIR = "Chickens/";
    public const string CHICKEN_ATTRIBUTE_SHEET = "chicken_Sheet1";
    public const string CHICKEN_CLOTHES_SHEET = "clothes_Sheet1";
    public const string CHICKEN_SUIT_SHEET = "chicken_suits_Sheet1";

    public const string HAT_SHADER = "HatsMaterials/";
    public const string TSHIRT_SHADER = "TshirtMaterials/";
    public const string SUIT_SHADER = "SuitMaterials/";
    /// <summary>
    /// OneSkin and TwoSkin are subfolders of SUIT_SHADER, so these paths share its prefix.
    /// </summary>
    public const string SUIT_SHADER1 = "SuitMaterials/OneSkin/";
    public const string SUIT_SHADER2 = "SuitMaterials/TwoSkin/";

    public const string SHOP_INAPP_BILLING_SHEET = "shop_inapp_billing_Sheet1";
    public const string SHOP_PURCHASE_BY_GEMS_SHEET = "shop_purchase_by_gems_Sheet1";
    
	/// <summary>
	/// A subfolder of SHOP_DIR.
	/// </summary>
	public const string SHOP_PACK_DIR = "UIRes/Shop/Package/";

	// chest
	public const string CHEST_CONFIG_SHEET = "chest_reward_Sheet1";

	// chicken run
	public const string CHICKEN_RUN_DIR = "UIRes/ChickenRun/";	
	/// <summary>
	/// Both dialog folders sit under CHICKEN_RUN_DIR.
	/// </summary>
	public const string CHICKEN_RUN_DIALOG_DIR = "UIRes/ChickenRun/Dialog/CompleteDialog/";
	public const string CHICKEN_RUN_QUEST_DIALOG_DIR = "UIRes/ChickenRun/Dialog/QuestDialog/";

	//game complete reward sheet
	public const string GAME_COMPLETE_REWARD_SHEET = "game_complete_reward_Sheet1";
}
