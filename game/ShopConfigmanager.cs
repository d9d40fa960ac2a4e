/*
 * Reads the in-app billing sheet and the buy-with-gems sheet into static lists of shop rows:
 * packs, gem bundles, the VIP name, coin bundles and life bundles. Load is guarded, so the sheets
 * are read once, and the packBeans getter calls it so packs are always filled on access. Row order
 * matters, because PurchaseManager uses positions in gemsBeans and packBeans as store ids. Pack
 * rewards are parsed from "type:name" entries into parallel type and name arrays.
 */
using System.Collections.Generic;
using SimpleJSON;

public class PackBean : ProductBean
{
    public string reward1 { get; set; }
    public string reward2 { get; set; }
    public string reward3 { get; set; }
    public string[] rewardName { get; set; }
    public string[] rewardType { get; set; }
    public string[] picNames { get; set; }
    public int type { get; set; }
    public bool isPurchase { get; set; }

    /// <summary>
    /// Builds display labels. Underscores become spaces, but names containing Gems, Life or Coin
    /// keep only the piece after the first '_'. Example: "Gems_200" gives "200", "Big_Hat" gives
    /// "Big Hat".
    /// </summary>
    public string[] GetRewardName(string[] rewardName)
    {
        string[] names = new string[rewardName.Length];
        for (int i = 0; i < rewardName.Length; i++)
        {
            names[i] = rewardName[i].Replace('_', ' ');
            if (rewardName[i].Contains("Gems") || rewardName[i].Contains("Life") || rewardName[i].Contains("Coin"))
            {
                names[i] = rewardName[i].Split('_')[1];
            }
        }
        return names;
    }
}
public class VipBean : ProductBean
{
}
public class GridItemBean : ProductBean
{
    public string rewardNum { get; set; }
}
public class ProductBean
{
    public string name { get; set; }
    public string productId { get; set; }
    public string cost { get; set; }
    public string picName { get; set; }
}
public class ShopConfigmanager 
{
    private const string KEY_NAME = "name";
    private const string KEY_PRODUCT_ID = "id";
    private const string KEY_COST = "cost";
    private const string KEY_REWARD = "reward";
    private const string KEY_PIC_NAME = "pic_name";
    /// <summary>
    /// These strings are the reward types that PurchasePackSuccess switches on; they must match the
    /// sheet text exactly.
    /// </summary>
    public const string KEY_PACK_REWARD1 = "chicken";
    public const string KEY_PACK_REWARD2 = "currency";
    public const string KEY_PACK_REWARD3 = "funtion";
    private static readonly char[] SPLITOR = new char[] { ':' };

    /// <summary>
    /// Set before the sheets are read, so later Load calls return at once. The lists are only ever
    /// appended to, so a second read would duplicate rows.
    /// </summary>
    private static bool sLoad = false;
    private static List<PackBean> m_packBeans = new List<PackBean>();
    public static List<GridItemBean> gemsBeans = new List<GridItemBean>();
    public static ProductBean vipBean = new ProductBean();
    public static List<GridItemBean> coinsBeans = new List<GridItemBean>();
    public static List<GridItemBean> lifesBeans = new List<GridItemBean>();

    public static List<PackBean> packBeans
    {
        get
        {
            Load();
            return m_packBeans;
        }
        set
        {
        }
    }

    public static void Load()
    {
        if (sLoad)
        {
            return;
        }
        sLoad = true;

        LoadInappBillingConfigs();
        LoadShopPurchaseByGems();
    }

    private static void LoadInappBillingConfigs()
    {
        JSONArray rows = ResourceManager.LoadSheet("shop_inapp_billing_Sheet1");
        for (int i = 0; i < rows.Count; i++)
        {
            string name = rows[i][KEY_NAME];
            string cost = rows[i][KEY_COST];
            string reward = rows[i][KEY_REWARD];
            string pic_name = rows[i][KEY_PIC_NAME];
            string productId = rows[i][KEY_PRODUCT_ID];

            // A row is classified by the first match among "Pack", "Gems" and "Vip". Rows matching
            // none are skipped, and a Vip row only supplies vipBean.name.
            if (name.Contains("Pack"))
            {
                PackBean packBean = new PackBean();
                packBean.name = name;
                packBean.cost = rows[i][KEY_COST];
                packBean.productId = rows[i][KEY_PRODUCT_ID];
                packBean = ParsePackRewardString(reward, packBean);

                packBean.picNames = ParseString(pic_name);
                m_packBeans.Add(packBean);
            }
            else if (name.Contains("Gems"))
            {
                GridItemBean gridItemBean = new GridItemBean();
                gridItemBean.name = name;
                gridItemBean.cost = cost;
                // The reward is kept as text; PurchaseManager and DealOutOfCurrency parse it with
                // int.Parse, so it must be an integer.
                gridItemBean.rewardNum = reward;
                gridItemBean.picName = pic_name;
                gemsBeans.Add(gridItemBean);
            }else if (name.Contains("Vip"))
            {
                vipBean.name = name;
            }
        }
    }

    private static void LoadShopPurchaseByGems()
    {
        JSONArray rows = ResourceManager.LoadSheet("shop_purchase_by_gems_Sheet1");
        for (int i = 0; i < rows.Count; i++)
        {
            string name = rows[i][KEY_NAME];
            string cost = rows[i][KEY_COST];
            string reward = rows[i][KEY_REWARD];
            string pic_name = rows[i][KEY_PIC_NAME];

            // Rows are matched on "Coins" and "Lifes"; ShopPanel.OnClick uses the same words to
            // route a click to a gem spend.
            if (name.Contains("Coins"))
            {
                GridItemBean gridItemBean = new GridItemBean();
                gridItemBean.name = name;
                gridItemBean.cost = cost;
                gridItemBean.rewardNum = reward;
                gridItemBean.picName = pic_name;
                coinsBeans.Add(gridItemBean);
            }
            else if (name.Contains("Lifes"))
            {
                GridItemBean gridItemBean = new GridItemBean();
                gridItemBean.name = name;
                gridItemBean.cost = cost;
                gridItemBean.rewardNum = reward;
                gridItemBean.picName = pic_name;
                lifesBeans.Add(gridItemBean);
            }
        }
    }
    public static void SendMessage(string method, string param)
    {
    }

    private static string[] ParseString(string value)
    {
        string[] values = ParseUtil.ParseStringArray(value);
        string[] copy = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            copy[i] = values[i];
        }
        return copy;
    }

    /// <summary>
    /// Each entry is split on ':' into type and name, for example "chicken:X" gives type "chicken"
    /// and name "X". Entries without a ':' leave null in both arrays at that position.
    /// </summary>
    private static PackBean ParsePackRewardString(string value, PackBean bean)
    {
        string[] rewards = ParseUtil.ParseStringArray(value);
        
        bean.rewardName = new string[rewards.Length];
        bean.rewardType = new string[rewards.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            string[] typeAndName = rewards[i].Split(SPLITOR);
            
            if (typeAndName.Length >= 2)
            {
                bean.rewardName[i] = typeAndName[1];
                bean.rewardType[i] = typeAndName[0];
            }
        }
        return bean;
    }
}
