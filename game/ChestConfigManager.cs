/*
 * Holds chest configuration: the chest type enums, weighted chest type tables, wait times, open
 * costs and per-type reward tables read from the "chest_reward_Sheet1" sheet. Reward data is
 * loaded lazily by the first GetRandomDataByType call. After that it stays in a static dictionary
 * keyed by chest type. Wait time is the base value: the millisecond interval and the gem cost to
 * open are both derived from the hour count.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SimpleJSON;

public enum ChestType
{ 
    Free,
    Bronze,
    Silver,
    Gold,
    Platinum,
    Diamonds,
    Fix_Level_1,
    Fix_Level_2,
    Fix_Level_3,
    Fix_Level_4,
    Fix_Level_5,
    Fix_Level_6,
    AD_FIXED,
    Empty,
    Locked
}

public enum ActiveChestType
{
    None,
    Fix_01,
    Fix_02,
    Fix_03
}
                    
public class ChestConfigManager
{
    public const string KEY_CHEST_TYPE = "chest_type";
    public const string KEY_ITEM_1 = "item1";
    public const string KEY_ITEM_2 = "item2";
    public const string KEY_ITEM_NO_SUIT = "item2_no_suit";
    public const string KEY_COIN_RANGE = "coin_range";
    public const string KEY_GEM_RANGE = "gem_range";
    public const string KEY_AD_COIN_RANGE = "ad_coin_range";
    public const string KEY_SUIT_RANGE = "suit_range";

    public const string KEY_REWARD_COIN = "coin";
    public const string KEY_REWARD_GEM = "gem";
    public const string KEY_REWARD_SUIT = "suit";
    public const string AD_REWARD_FIXED_TYPE = "coin";

    /// <summary>
    /// ChestArr and ChestWeights are parallel arrays, so entries must stay aligned. The weights add
    /// up to 100, so Bronze has a 40 in 100 chance. ChestDic repeats the same pairs for the
    /// dictionary overload of SampleSelector.
    /// </summary>
    public static ChestType[] ChestArr = new ChestType[]{ChestType.Bronze,ChestType.Diamonds,ChestType.Gold,ChestType.Platinum,ChestType.Silver};
    public static int[] ChestWeights = new int[] {40,5,15,10,30};
    public static Dictionary<ChestType,int> ChestDic = new Dictionary<ChestType, int>(){{ChestType.Bronze,40},{ChestType.Diamonds,5},{ChestType.Gold,15},{ChestType.Platinum,10},{ChestType.Silver,30}};
    
    private static ChestType mFixedChestImageType = ChestType.Bronze;

    private static bool sLoaded = false;
    private static Dictionary<ChestType, ChestRandomData> mRandomData;
    /// <summary>
    /// Each sheet row's chest_type must be a ChestType name. Dictionary.Add throws if two rows give
    /// the same type.
    /// </summary>
    public static void Load()
    {
        if(sLoaded) { return; }
        sLoaded = true;
        
        JSONArray rows = ResourceManager.LoadSheet("chest_reward_Sheet1");
        
        mRandomData = new Dictionary<ChestType, ChestRandomData>();
        for (int i =0;i<rows.Count;i++) {
            ChestType type = ConvertToChestType(rows[i][KEY_CHEST_TYPE]);
            ChestRandomData data = GetChestData(rows[i].AsObject);
            mRandomData.Add(type,data);
        }
    }

    /// <summary>
    /// Loads the sheet if needed. The indexer throws KeyNotFoundException for a type with no sheet
    /// row.
    /// </summary>
    public static ChestRandomData GetRandomDataByType(ChestType type) {
        Load();
        return mRandomData[type];
    }
    
    public static int GetChestIntervalHourByType(ChestType type) {
        int hour = 0;
        switch (type) {
            case ChestType.Free:
                hour = 8;
                break;
            case ChestType.Bronze:
                hour = 3;
                break;
            case ChestType.Silver:
                hour = 6;
                break;
            case ChestType.Gold:
                hour = 8;
                break;
            case ChestType.Platinum:
                hour = 12;
                break;
            case ChestType.Diamonds:
                hour = 24;
                break;
            // By enum order, this covers Fix_Level_2 through Locked, which all get 3 hours.
            // Fix_Level_1 (value 6) fails the test and gets 0.
            default:
                if((int)type > 6) {
                    hour = 3;
                }
                break;
        }
        return hour;
    }

    /// <summary>
    /// Converts to milliseconds, for example Platinum is 12 * 3600 * 1000 = 43,200,000. Diamonds,
    /// the largest at 86,400,000, still fits in an int.
    /// </summary>
    public static long GetChestIntervalTimestamp(ChestType type) {
        return GetChestIntervalHourByType(type) * 3600 * 1000;
    }

    public static int GetChestOpenCostByType(ChestType type) {
        int hour = GetChestIntervalHourByType(type);
        return GetChestOpenCostByHour(hour);
    }
    
    public static int GetChestOpenCostByHour(int hour) {
        return hour * 4;
    }

    /// <summary>
    /// Partial hours round up. For example, 3601 seconds counts as 2 hours, which costs 8, while
    /// exactly 3600 seconds costs 4.
    /// </summary>
    public static int GetChestOpenCostBySeconds(long seconds) {
        long hour = seconds / 3600;
        if(seconds % 3600 > 0) {
            hour++;
        }
        return GetChestOpenCostByHour((int)hour);
    }

    /// <summary>
    /// Enum.Parse throws on a name that isn't a ChestType, and it matches case exactly.
    /// </summary>
    public static ChestType ConvertToChestType(string value) {
		return (ChestType)Enum.Parse(typeof(ChestType), value);
    }

    private static ChestRandomData GetChestData(JSONClass json) {
        ChestRandomData data = new ChestRandomData();
        data.item.Add(SampleSelector.GetSampleConfig(json[KEY_ITEM_1]));
        data.item.Add(SampleSelector.GetSampleConfig(json[KEY_ITEM_2]));
        data.itemNoSuit = SampleSelector.GetSampleConfig(json[KEY_ITEM_NO_SUIT]);
        
        data.coinRange = SampleSelector.GetSampleConfig(json[KEY_COIN_RANGE]);
        data.gemRange = SampleSelector.GetSampleConfig(json[KEY_GEM_RANGE]);
        data.adCoinRange = SampleSelector.GetSampleConfig(json[KEY_AD_COIN_RANGE]);
        data.suitRange = SampleSelector.GetSampleConfig(json[KEY_SUIT_RANGE]);
        return data;
    }

    /// <summary>
    /// Every type from Fix_Level_1 onward, including AD_FIXED, Empty and Locked, uses the Bronze
    /// image folder.
    /// </summary>
    public static string GetChestImageResDir(ChestType type) {
        bool isFixedChest = (int)type >= 6;
        String imageDir = type.ToString();
        return isFixedChest ? mFixedChestImageType.ToString() : imageDir;
    }
}
