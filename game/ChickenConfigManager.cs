/*
 * Reads the chicken sheet once into per-row string arrays and a per-chicken JSON map of numeric
 * level tables, then answers per-level attribute queries. Public queries either call Load or read
 * arrays that Load fills. The current level of each attribute lives in the saved role_levels JSON.
 * A value is that attribute's table indexed by the level, and upgrades raise the saved level
 * within the table's bounds. ApplyChickenConfig copies the resolved values into the static fields
 * of ChickenMovementConfig.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class ChickenConfigManager
{
    private static bool sLoad = false;

    private static JSONClass sConfigs;

    private static JSONClass sRoleLevels;
    
    /// <summary>
    /// Order matters: GetAttributeIndex returns positions in this array, and
    /// GetSpecialAttributeName only looks from the fourth entry on. KEY_DOUBLE_JUMP is not in it,
    /// so it gets no level table and no cost table.
    /// </summary>
    private static readonly string[] KEYS = new string[] { KEY_RUN_SPEED, KEY_SPEED_MODIFIER_MAX, KEY_JUMP_EXTRA_HEIGHT, KEY_JUMP_HEIGHT, KEY_ROCKET_TIME, KEY_EXTRA_COIN, KEY_CLOTHES_DROP_RATE };

    public const string KEY_RUN_SPEED = "run_speed";

    public const string KEY_SPEED_MODIFIER_MAX = "speed_modifier_max";

    public const string KEY_JUMP_EXTRA_HEIGHT = "jump_extra_height";

    public const string KEY_JUMP_HEIGHT = "jump_height";

    public const string KEY_ROCKET_TIME = "rocket_time";

    public const string KEY_EXTRA_COIN = "extra_coin";

    public const string KEY_CLOTHES_DROP_RATE = "clothes_drop_rate";

    public const string KEY_DOUBLE_JUMP = "double_jump"; //增加的双翅攻击

    // chickens
    private const string KEY_TITLE = "title";

    private const string KEY_NAME = "name";

    private const string KEY_UNLOCK_TYPE = "unlock_type";

    private const string KEY_UNLOCK_DESCRIPTION = "unlock_description";

    private const string KEY_RANK = "rank"; //角色等级

    /// <summary>
    /// Suffix appended to an attribute key to name its cost column and cost table, so run_speed
    /// becomes run_speed_cost.
    /// </summary>
    private const string KEY_COST = "_cost";

    /// <summary>
    /// Parallel arrays indexed by sheet row, so row i of each describes the same chicken; they stay
    /// null until Load runs.
    /// </summary>
    public static string[] chickenNames = null;

    public static string[] chickenTitles = null;

    public static string[] chickenUnlockType = null;

    public static string[] chickenUnlockDescription = null;

    public static string[] chickenRank = null;  

    public static string[] chickenDoubleJump = null; //增加的双翅攻击

    public static void Load()
    {
        if (sLoad)
        {
            return;
        }
        sLoad = true;
        JSONArray sheet = ResourceManager.LoadSheet("chicken_Sheet1");
        sConfigs = new JSONClass();
        chickenNames = new string[sheet.Count];
        chickenTitles = new string[sheet.Count];
        chickenUnlockType = new string[sheet.Count];
        chickenUnlockDescription = new string[sheet.Count];
        chickenRank = new string[sheet.Count];
        chickenDoubleJump = new string[sheet.Count];
        for (int i = 0; i < sheet.Count; i++)
        {
            string name = sheet[i][KEY_NAME];
            chickenNames[i] = name;
            chickenTitles[i] = sheet[i][KEY_TITLE];
            chickenUnlockType[i] = sheet[i][KEY_UNLOCK_TYPE];
            chickenUnlockDescription[i] = sheet[i][KEY_UNLOCK_DESCRIPTION];
            chickenRank[i] = sheet[i][KEY_RANK];
            chickenDoubleJump[i] = sheet[i][KEY_DOUBLE_JUMP];
            // SimpleJSON creates and attaches an empty object for a name not yet in sConfigs; a
            // repeated name writes into the same entry.
            JSONClass chicken = sConfigs[name].AsObject;
            foreach (string key in KEYS)
            {
                // Each attribute gets two tables: its per-level values and, under the key plus the
                // cost suffix, its per-level upgrade costs.
                ParseArray(sheet[i][key].Value, chicken, name, key);
                ParseArray(sheet[i][key + KEY_COST].Value, chicken, name, key + KEY_COST);
            }
        }
    }

    private static void ParseArray(string value, JSONClass config, string name, string key)
    {
        float[] floats = ParseUtil.ParseFloatArray(value, "ChickenConfigManager.Load: name=" + name + " key=" + key);
        // Reading AsArray attaches an empty array under key before the null check, so a cell that
        // parses to nothing still leaves an empty table rather than a missing one.
        JSONArray floatArray = config[key].AsArray;
        if (floats == null)
        {
            return;
        }
        for (int i = 0; i < floats.Length; i++)
        {
            // Indexing past the end appends, so parsed value i becomes the value for level i;
            // three floats give levels 0 to 2.
            floatArray[i].AsFloat = floats[i];
        }
    }

    /// <summary>
    /// Throws when the chicken or the attribute table is absent; the null comparisons rely on
    /// SimpleJSON treating a missing key as equal to null.
    /// </summary>
    private static JSONArray GetAttributeArray(string chickenName, string attribute)
    {
        Load();
        if (sConfigs[chickenName] == null)
        {
            throw new Exception("chicken " + chickenName + " does not exist.");
        }
        JSONNode chicken = sConfigs[chickenName];
        if (chicken[attribute] == null)
        {
            throw new Exception("chicken " + chickenName + " attribute " + attribute + " does not exist.");
        }
        return chicken[attribute].AsArray;
    }

    public static void ApplyChickenConfig(string chickenName)
    {
        Load();
        ChickenMovementConfig.sRunSpeed = GetAttribute(chickenName, KEY_RUN_SPEED);
        ChickenMovementConfig.sSpeedModifierMax = GetAttribute(chickenName, KEY_SPEED_MODIFIER_MAX);
        ChickenMovementConfig.sExtraHeight = GetAttribute(chickenName, KEY_JUMP_EXTRA_HEIGHT);
        ChickenMovementConfig.sHeight = GetAttribute(chickenName, KEY_JUMP_HEIGHT);
        ChickenMovementConfig.sRocketTime = GetAttribute(chickenName, KEY_ROCKET_TIME);
        ChickenMovementConfig.sExtraCoin = GetAttribute(chickenName, KEY_EXTRA_COIN);
        ChickenMovementConfig.sClothesDropRate = GetAttribute(chickenName, KEY_CLOTHES_DROP_RATE);
        //增加的双翅攻击
        ChickenMovementConfig.sDoubleJump = float.Parse(GetChickenDoubleJump(chickenName));

        Debug.Log("ApplyChickenConfig: name=" + chickenName
            + " runSpeed=" + ChickenMovementConfig.sRunSpeed
            + " speedModifierMax=" + ChickenMovementConfig.sSpeedModifierMax
            + " extraHeight=" + ChickenMovementConfig.sExtraHeight
            + " height=" + ChickenMovementConfig.sHeight
            + " rocketTime=" + ChickenMovementConfig.sRocketTime
            + " extraCoin=" + ChickenMovementConfig.sExtraCoin
            + " clothesDropRate=" + ChickenMovementConfig.sClothesDropRate
            //增加的双翅攻击
            + " doublejump=" + ChickenMovementConfig.sDoubleJump
        );
    }

    public static string GetSpecialAttributeName(string chickenName)
    {
        // Starts at index 3, so run_speed, speed_modifier_max and jump_extra_height are never
        // reported. If jump_height has one value and rocket_time has three, the result is
        // rocket_time.
        for (int i = 3; i < KEYS.Length; i++)
        {
            if (GetAttributeArray(chickenName, KEYS[i]).Count > 1)
            {
                return KEYS[i];
            }
        }
        throw new Exception("No special attribute found for chicken: " + chickenName);
    }

    /// <summary>
    /// Returns -1 for any key outside KEYS, including the double-jump and cost keys.
    /// </summary>
    public static int GetAttributeIndex(string attribute)
    {
        for (int i = 0; i < KEYS.Length; i++)
        {
            if (KEYS[i] == attribute)
            {
                return i;
            }
        }
        return -1;
    }

    public static float GetAttribute(string chickenName, string attribute)
    {
        Load();
        GameData data = GameData.GetInstance();
        int level = GetAttributeLevel(chickenName, attribute);
        JSONArray values = GetAttributeArray(chickenName, attribute);
        return values[level].AsFloat;
    }

    /// <summary>
    /// Reads the saved level without calling Load; a chicken or attribute with no saved entry reads
    /// as 0, the first level.
    /// </summary>
    public static int GetAttributeLevel(string chickenName, string attribute)
    {
        GameData data = GameData.GetInstance();
        JSONClass roleLevels = data.GetJson("role_levels");
        return roleLevels[chickenName][attribute].AsInt;
    }

    public static int GetAttributeLevelCount(string chickenName, string attribute)
    {
        JSONArray values = GetAttributeArray(chickenName, attribute);
        return values.Count;
    }

    public static int GetAttributeUpgradeCost(string chickenName, string attribute)
    {
        Load();
        GameData data = GameData.GetInstance();
        int level = GetAttributeLevel(chickenName, attribute);
        // The cost read is the entry at the current level. With a two-entry cost table and level
        // 2, the level is past the table and 0 is returned. The float cost is truncated to an int.
        JSONArray costs = GetAttributeArray(chickenName, attribute + KEY_COST);
        if (level >= costs.Count)
        {
            return 0;
        }
        return (int)costs[level].AsFloat;
    }

    public static int UpgradeAttribute(string chickenName, string attribute)
    {
        Load();
        GameData data = GameData.GetInstance();
        JSONClass roleLevels = data.GetJson("role_levels");
        int level = roleLevels[chickenName][attribute].AsInt;
        JSONArray values = GetAttributeArray(chickenName, attribute);
        // Raises the level only while it is below the last index. With three values, 0 becomes 1,
        // 1 becomes 2, and 2 stays 2. The new level is saved at once and no cost is charged here.
        if (level < values.Count - 1)
        {
            level++;
            roleLevels[chickenName][attribute].AsInt = level;
            data.SaveJson("role_levels");
        }
        return level;
    }

	/// <summary>
	/// Needs Load to have run, since chickenNames is null before then; an unknown name falls back
	/// to rank a.
	/// </summary>
	public static string GetChickenRank(string chickenName)
	{
		for (int i = 0; i < chickenNames.Length; i++) {
            if (chickenNames[i] == chickenName)
			{
				return chickenRank[i];
			}
		}

		return "a";
	}

    /// <summary>
    /// Same lookup as GetChickenRank, with 0 as the fallback so ApplyChickenConfig can parse it.
    /// </summary>
    public static string GetChickenDoubleJump(string chickenName)
    {
        for (int i = 0; i < chickenNames.Length; i++)
        {
            if (chickenNames[i] == chickenName)
            {
                Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return chickenDoubleJump[i];
            }
        }

        return "0";
    }
}
