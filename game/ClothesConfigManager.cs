/*
 * Loads the chicken suits sheet once into static lists and works out which clothes the player has
 * not unlocked yet. Load fills m_chickenNames, suitBeans, suitNames and normalClothesNames.
 * GetNotUnlockClothesNames() combines these lists with the purchased chickens and the
 * "suit_unlock" array in GameData. GetUnlockChickenSuitNames does not call Load itself, yet it
 * reads sGameData and m_chickenNames, which only Load sets.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clothes config manager.装扮的配置管理器
/// </summary>
public class ClothesConfigManager
{
  
    /// <summary>
    /// Set before the loading starts, so repeat calls return at once and the lists are never filled
    /// twice.
    /// </summary>
    static bool sLoad;

    private static readonly char[] SPLITOR = { ':' };

    private const string KEY_NAME = "name";
    private const string KEY_PIC_NAME = "pic_name";
    private const string KEY_NORMAL_CLOTHES_NAME = "normal_clothes";
    public const string PREFIX_SUIT = "suit_";

    static GameData sGameData;
    /// <summary>
    /// 鸡的预设的名字
    /// </summary>
    static string[] m_chickenNames;

    public static List<SuitBean> suitBeans=new List<SuitBean>();
    public static List<string> suitNames=new List<string>();
    public static List<string> normalClothesNames=new List<string>();

    /// <summary>
    /// 加载配置
    /// </summary>
    public static void Load()
    {
        if (sLoad)
        {
            return;
        }
        sLoad = true;
        LoadClothesConfigs();
    }


    /// <summary>
    /// 加载配置表
    /// </summary>
    static void LoadClothesConfigs()
    {
        sGameData = GameData.GetInstance();
        JSONArray sheet = ResourceManager.LoadSheet("chicken_suits_Sheet1");
        // One slot per sheet row, normal rows included.
        m_chickenNames = new string[sheet.Count];
        for (int i = 0; i < sheet.Count; i++)
        {
            string picName = (string)sheet[i][KEY_PIC_NAME];
            //带道预设的名字
            string name = (string)sheet[i][KEY_NAME];
            string normalClothesName=(string)sheet[i][KEY_NORMAL_CLOTHES_NAME];
            m_chickenNames[i] = name;
            //load suits
            if (!name.Contains("normal"))
            {
                // Rows whose name lacks "normal" become suits, and their pic_name list feeds
                // suitNames.
                SuitBean suitBean=new SuitBean();
                suitBean.name=name;
                suitBean.picName=ParseSuitString(picName,suitNames);
                suitBeans.Add(suitBean);

            }
            // A row without normal_clothes yields null here and is skipped.
            if (normalClothesName!=null)
            {
                //load normal_clothes
                ParseSuitString(normalClothesName,normalClothesNames);
            }
        }
    }


    public static void SendMessage(string method, string param)
    {
    }

    /// <summary>
    /// Parses the suit string.
    /// </summary>
    /// <returns>The suit string.</returns>
    /// <param name="value">Value.</param>
    private static string[] ParseSuitString(string value,List<string> collectedNames)
    {
        // A null entry leaves a null slot in the returned array and is not added to
        // collectedNames.
        string[] names = ParseUtil.ParseStringArray(value);
        if (names == null)
        {
            return null;
        }
        string[] suitNameArray = new string[names.Length];
        for (int j = 0; j < names.Length; j++)
        {
            if (names[j] != null)
            {
                suitNameArray[j] = names[j];
                collectedNames.Add(suitNameArray[j]);
            }

        }
        return suitNameArray;
    }

    /// <summary>
    /// 获取已经解锁的鸡的套装名字
    /// </summary>
    /// <returns>The unlock chicken suit names.</returns>
    public static List<string> GetUnlockChickenSuitNames()
    {
        JSONClass purchasedChickens = sGameData.GetJson("chickens_purchased");
        List<string> unLockSuitNames=new List<string>();
        // For each purchased chicken, every suit name containing that chicken's name counts as
        // unlocked; a suit that matches two chicken names is added twice.
        foreach (string name in m_chickenNames)
        {
            bool hasChicken = purchasedChickens[name].AsBool;
            for (int i = 0; i < suitNames.Count; i++)
            {
                if (hasChicken && suitNames[i].Contains(name))
                {
                    unLockSuitNames.Add(suitNames[i]);
                }
            }
        }
        return unLockSuitNames;
    }


    /// <summary>
    /// 获取没有解锁的鸡的套装名字
    /// </summary>
    /// <returns>The unlock chicken suit names.</returns>
    /// <param name="clothesNames">Clothes names.</param>
    /// <param name="alreadyGetSuitNames">Already get suit names.</param>
    public static List<string> GetNotUnlockClothesNames(List<string> clothesNames, string[] alreadyGetSuitNames)
    {
        // Works on a copy, so the caller's list is left as it is. A name is dropped when any
        // unlocked name contains it, and walking backwards keeps RemoveAt from skipping the next
        // element. Example: the unlocked name "ab_x" removes both "ab_x" and "ab".
        List<string> remainingNames = new List<string>(clothesNames);
        for (int i = 0;i<alreadyGetSuitNames.Length; i++)
        {
            for (int j = remainingNames.Count - 1; j >= 0; j--)
            {
                if (alreadyGetSuitNames[i].Contains(remainingNames[j]))
                {
                    remainingNames.RemoveAt(j);
                }
            }
        }
        return remainingNames;
    }

    /// <summary>
    /// 获取没有解锁的套装的名字
    /// </summary>
    /// <returns>The not unlock chicken suit names.</returns>
    public static string[] GetNotUnlockClothesNames()
    {
        Load();
        //已经获得的要解锁的鸡套装的名字
        JSONArray suitUnlockNames = sGameData.GetArray("suit_unlock");
        string[] alreadyGetSuitNames = new string[suitUnlockNames.Count];
        for (int i = 0; i < suitUnlockNames.Count; i++)
        {
            alreadyGetSuitNames[i] = suitUnlockNames[i];
        }
        List<string> chickenSuitNames = GetNotUnlockClothesNames(GetUnlockChickenSuitNames(), alreadyGetSuitNames);
        List<string> lockedNormalNames = GetNotUnlockClothesNames(normalClothesNames,alreadyGetSuitNames);
        // lockedNormalNames is already a fresh list, so AddRange does not grow normalClothesNames;
        // normal clothes come first, then suits.
        List<string> allNames = lockedNormalNames;
        allNames.AddRange(chickenSuitNames);
        string[] clothesNames = new string[allNames.Count];
        for (int i = 0; i < allNames.Count; i++)
        {
            clothesNames [i] = allNames[i];
        }
        return clothesNames;
    }

    /// <summary>
    /// 获取装扮的图标路径
    /// </summary>
    /// <returns>The chicken clothes icon path.</returns>
    /// <param name="clothesName">Clothes name.</param>
    public static string GetClothesIconPath(string clothesName)
    {
        string path = String.Empty;
        // The checks run in this order, so a name containing both "hat" and "suit" goes to the Hat
        // folder; a name that matches none gets a bare path.
        if (clothesName.Contains("hat"))
        {
            path = "UIRes/Clothes/Hat/";
        }
        else if (clothesName.Contains("glasses"))
        {
            path = "UIRes/Clothes/Glasses/";
        }
        else if (clothesName.Contains("tshirt"))
        {
            path = "UIRes/Clothes/Tshirt/";
        }
        else if (clothesName.Contains("suit"))
        {
            path = "UIRes/Clothes/Suit/";
        }

        return path + clothesName;
    }

}
