/*
 * Keeps a single shared purchase coordinator that maps shop item names to store ids 0–11 and
 * starts real-money purchases through IapManager. It then applies store results: gems for ids 0–5,
 * packs for 6–10 and the VIP subscription for 11. It also spends gems or coins through injected
 * delegates and turns a successful spend into coins or lives. Purchase state persists as a JSON
 * string under "purchase_product" in GameData. Resource changes and UI refreshes only happen once
 * SetAddResource, SetConsumeResource and SetNotifyUi have been called. Click entrance and tab id
 * are kept in fields between the click and the result, then cleared by ResetStatisticsData.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class PurchaseManager
{
    /// <summary>
    /// When true, each Puchase* method applies its success path directly before it still sends the
    /// store request.
    /// </summary>
    private static bool DUBUG = false;

    /// <summary>
    /// Created lazily by GetInstance, so one instance holds the delegates and statistics fields for
    /// the whole game.
    /// </summary>
    private static PurchaseManager sInstance = null;

    public delegate void NotifyUi(PuchaseProductBean bean);

    public delegate void ConsumeResource(string type,int cost,ConsumeInfo info,OnConsumeResult onResult);

    public delegate void AddResource (string resourceType,int addend);

	public delegate void ConsumeCoinsSuccess ();

	public ConsumeCoinsSuccess consumeCoinsSuccess{ get; set;}

    private GameData gameData;

    private GameObject gameObjece;

    private List<string> productName;
    /// <summary>
    /// Set by ConsumeGems and read later in ConsumeResult, because the spend result arrives through
    /// a callback rather than as a return value.
    /// </summary>
    private string rewardName;
    private int rewardNum;
    /// <summary>
    /// Entrance and tab of the last shop click; cleared to empty and 0 after a spend result or a
    /// successful store update.
    /// </summary>
    private string m_Entrance = string.Empty;
    private int m_TabId = 0;

    private int statisticsTabId = -1;

    public static PurchaseManager GetInstance()
    {
        if (sInstance == null)
        {
            sInstance = new PurchaseManager();
        }

        return sInstance;
    }


    /// <summary>
    /// Loads the shop sheets up front so gemsBeans and packBeans are filled before any purchase
    /// result is mapped by index.
    /// </summary>
    public PurchaseManager()
    {
        gameData = GameData.GetInstance(); 
        productName = new List<string>(ShopDef.PRODUCT_NAMES); 
        ShopConfigmanager.Load();
    }

    private PurchaseManager.NotifyUi m_notifyUi;

    private PurchaseManager.ConsumeResource m_consumeResource;

    private PurchaseManager.AddResource m_addResource;

    /// <summary>
    /// The store id is used directly as an index into gemsBeans, so sheet row order decides what
    /// each id grants; an id outside the list grants 0 gems but still refreshes the UI and uploads
    /// the buy statistic.
    /// </summary>
    public void PurchaseGemsSuccess(int id)
    {
        int addGemsNum = 0;
        List<GridItemBean> gemsBeans = ShopConfigmanager.gemsBeans;
        if (id >= 0 && id < gemsBeans.Count)
        {
            GridItemBean bean = gemsBeans[id];
            addGemsNum = int.Parse(bean.rewardNum);
        }
        AddGemsAndRefreshiUi(addGemsNum);

		AppUtils.Upload101 (StatCode.CHICKEN_PAY_BUY, "", m_Entrance,m_TabId, true);
    }

    private void AddGemsAndRefreshiUi(int addGemsNum)
    {
        // Passes null to the UI, so gem grants never change shop items; NotifyPanel ignores a null
        // bean.
        AddProduct("gem", addGemsNum);
        RefreshUi(null);
    }

    /// <summary>
    /// Splits the item name into reward and amount, then asks the registered consumer to take cost
    /// gems. Example: name "X_50" and num "20" store rewardName "X" and rewardNum 50, then request
    /// 20 gems. Both num and the second piece of the name must parse as int. If no consumer is
    /// registered, nothing is spent and ConsumeResult never runs.
    /// </summary>
    public void ConsumeGems(string num, string name,string entrance)
    {
		string[] result = GetCurrency(name);
		rewardName = result[0];
		rewardNum = int.Parse(result[1]);
        int cost = int.Parse(num);
		
		ConsumeInfo info = new ConsumeInfo();
		// The tag travels with the request and comes back in the result, which is how
		// ConsumeResult tells gem spends from coin spends.
		info.extra = "gem";


		m_Entrance = entrance;
		m_TabId = GetTabId(name);
		AppUtils.Upload101 (StatCode.CHICKEN_PAY_CLICK, string.Empty, entrance, GetTabId(name), true);

        ConsumeProduct("gem", cost,info , new OnConsumeResult(ConsumeResult));
    }

    /// <summary>
    /// Shared callback for gem and coin spends. It branches on the tag in result.info.extra, and
    /// the statistics are cleared whether the spend succeeded or not.
    /// </summary>
    private void ConsumeResult(ConsumeResult result){

		string type = (string)result.info.extra;
		if (result.isSuccess) {

			switch (type) {
			case "gem":
			// Uses the reward stored by the last ConsumeGems call, so a second ConsumeGems before
			// this result arrives overwrites it.
			PurchaseByGemSuccess(rewardName,rewardNum);


				AppUtils.Upload101 (StatCode.CHICKEN_PAY_BUY, string.Empty, m_Entrance,m_TabId, true);
				break;
			case "coin":
				ConsumeCoinSuccess();
				break;
			case "life":
				break;
			default:
				break;
			}
		}
		ResetStatisticsData ();
    }

    private void ResetStatisticsData(){
		m_Entrance = string.Empty;
		m_TabId = 0;
    }
    private void ConsumeCoinSuccess(){
		if(consumeCoinsSuccess != null){
			consumeCoinsSuccess();
		}
    }

    /// <summary>
    /// Spends coins; on success the consumeCoinsSuccess property is invoked, if one has been set.
    /// </summary>
    public void ConsumeCoins(int cost){
		string type = "coin";

		ConsumeInfo info = new ConsumeInfo();
		info.extra = type;
		ConsumeProduct(type, cost,info, new OnConsumeResult(ConsumeResult));
    }

    /// <summary>
    /// Picks the resource from the reward name, checking "Coin" before "Life"; a name containing
    /// neither grants nothing.
    /// </summary>
    private void PurchaseByGemSuccess(string rewardId, int rewardNum)
    {
        string type = string.Empty;
        int num = 0;

        if (rewardId.Contains("Coin"))
        {
            type = "coin";
            num = gameData.GetInt(type);
        }
        else if (rewardId.Contains("Life"))
        {
            type = "life";
            num = gameData.GetInt(type);
        }
        if (type == string.Empty)
        {
            return;
        }

		AddProduct(type, rewardNum);
    }

    private void PurchaseByGemFail()
    {
    }
    
    private void NotEnoughGems()
    {
    }

    /// <summary>
    /// Store ids for packs follow the gem ids, so the pack index is the id minus the gem count.
    /// With six gem rows, id 7 maps to packBeans[1].
    /// </summary>
    public void PurchasePackSuccess(int id)
    {
        List<PackBean> packBeans = ShopConfigmanager.packBeans;
        List<GridItemBean> gemsBeans = ShopConfigmanager.gemsBeans;
        int index = id-gemsBeans.Count;

        PackBean bean = packBeans [index];

		JSONClass jsons = GetPurchaseProductJson();
		// A pack already flagged in the saved JSON returns here, so a repeated store update cannot
		// grant its rewards twice.
		if (jsons ["pack"] [bean.name].AsBool) {
			return;
		}

		bool isPurchase = jsons ["pack"] [bean.name].AsBool;
		if(!isPurchase){
			AppUtils.Upload101 (StatCode.CHICKEN_PAY_BUY, string.Empty, m_Entrance,m_TabId, true);

			//statistics unlock chicken by purchase any sub pack
			AppUtils.Upload101WithTab("chicken_character_unlock",string.Empty, m_TabId - 3);
		}

        // The flag is saved before the rewards are applied.
        jsons["pack"][bean.name].AsBool = true;
		gameData.SetString("purchase_product",jsons.ToString());

        // rewardType and rewardName are parallel arrays built by ParsePackRewardString.
        for (int i = 0; i < bean.rewardType.Length; i++)
        {
            switch (bean.rewardType[i])
            {
                case "chicken":
                    string chickenName = bean.rewardName[i];
                    UnlockChicken(chickenName,true);
                    break;
                case "currency":
                    // Every "currency" reward is added as gems using only the number after the
                    // first '_'; the text before it is not checked.
                    string[] result = GetCurrency(bean.rewardName[i]);
                    AddGemsAndRefreshiUi(int.Parse(result[1]));
                    break;
                case "funtion":
                    break;
                default:
                    break;
            }
        }

        PuchaseProductBean bean_1 = new PuchaseProductBean();
        bean_1.name = bean.name;
		bean_1.id = id;

        RefreshUi(bean_1);
    }

    /// <summary>
    /// Read-modify-write of the "chickens_purchased" JSON, keyed by chicken name.
    /// </summary>
    private void UnlockChicken(string chickenName, bool isUnlock)
    {
		JSONClass jsons = gameData.GetJson("chickens_purchased");
		jsons [chickenName].AsBool = isUnlock;
		gameData.SetString("chickens_purchased",jsons.ToString());
    }
    /// <summary>
    /// Statistics are uploaded only when the stored VIP flag changes. The fixed gem grant happens
    /// only when the purchase time differs from the stored one, so an update repeating the same
    /// time grants nothing. The "karate" chicken always follows the purchased flag.
    /// </summary>
    private void PurchaseVipSuccess(int id, bool purchased, long purchaseTime)
    {
        JSONClass jsons = GetPurchaseProductJson();
        long vip_purchase_time = jsons["vip"]["purchase_time"].AsLong;
        bool vip_old_purchased = jsons["vip"].AsBool;

        if (vip_old_purchased != purchased)
        {
            AppUtils.Upload101(StatCode.CHICKEN_PAY_BUY, string.Empty, "1",id + 2, true);

            //statistics unlock chicken by purchase vip
            AppUtils.Upload101WithTab("chicken_character_unlock",string.Empty, 10);
        }


        jsons["vip"]["purchase_time"].AsLong = purchaseTime;
        jsons["vip"].AsBool = purchased;
		gameData.SetString("purchase_product",jsons.ToString());

        //先判断有无改变
        if (vip_purchase_time != purchaseTime)
        {
            AddGemsAndRefreshiUi(600);
        }
		UnlockChicken("karate",purchased);
        PuchaseProductBean bean = new PuchaseProductBean();
        bean.id = id;
        bean.name = "Vip_Subscription";
        bean.purchaseTime = purchaseTime;
        RefreshUi(bean);
    }

	public JSONClass GetPurchaseProductJson(){
		return gameData.GetJson("purchase_product");
	}

    /// <summary>
    /// Entry point for store results. A failed update goes to a no-op handler and returns before
    /// the reset, so the click statistics stay set. Ids outside 0–11 do nothing except reset.
    /// </summary>
    public void OnPurchaseUpdate(int id, bool purchased, long purchaseTime)
    {
        //0-5 gems
        //6-10 pack
        //11 vip
        if (!purchased)
        {
            GpPurchaseFail(id);
            return;
        }

        if (id >= 0 && id <= 5)
        {
            PurchaseGemsSuccess(id);
        }
        else if (id >= 6 && id <= 10)
        {
            PurchasePackSuccess(id);
        }
        else if (id == 11)
        {
            PurchaseVipSuccess(id,purchased, purchaseTime);
        }

        ResetStatisticsData();
    }

    private void GpPurchaseFail(int id)
    {
    }

    /// <summary>
    /// Splits on every '_', so "A_B_C" yields three pieces; callers read index 1 and need at least
    /// two.
    /// </summary>
    public static string[] GetCurrency(string name)
    {
        string[] _result = name.Split('_');
        return _result;
    }
	
	/// <summary>
	/// Checks "Gems" first, then "Pack", then "Vip_Subscription", so a name containing more than
	/// one of these takes the first branch.
	/// </summary>
	public void PurchaseByGp(string goName,string entrance)
    {
		m_Entrance = entrance;
		m_TabId = GetTabId(goName);

		AppUtils.Upload101 (StatCode.CHICKEN_PAY_CLICK, string.Empty, m_Entrance, m_TabId, true);
        if (goName.Contains("Gems"))
        {
            PuchaseGems(goName);
        }
        else if (goName.Contains("Pack"))
        {
            PuchasePack(goName);
        }
        else if (goName.Contains("Vip_Subscription"))
        {
            PuchaseVip();
        }
    }

    /// <summary>
    /// Maps the text after the last '_' to a store id, for example "X_400" to 1. An unrecognised
    /// suffix leaves the id at -1, which is still passed to IapManager.Purchase.
    /// </summary>
    public void PuchaseGems(string goName)
    {
        //0, 1, 2, 3, 4, 5
        int current_id = -1;
        switch(goName.Substring(goName.LastIndexOf("_") + 1))
        {
			case "100":
				current_id = 0;
				break;
			case "400":
				current_id = 1;
				break;
			case "800":
				current_id = 2;
				break;
			case "2000":
				current_id = 3;
				break;
			case "4000":
				current_id = 4;
				break;
			case "8000":
				current_id = 5;
				break;
        }

        if (DUBUG)
        {
            OnPurchaseUpdate(current_id,true, 0);
        }

        IapManager.Purchase(current_id, false);
    }
    /// <summary>
    /// Pack names contain spaces, so a name like "Y_Starter Pack" ends in "Starter Pack" and maps
    /// to id 6.
    /// </summary>
    public void PuchasePack(string goName)
    {
        int current_id = -1;
        switch (goName.Substring(goName.LastIndexOf("_") + 1))
        {
			case "Starter Pack":
				current_id = 6;
				break;
			case "Swordsman Pack":
				current_id = 7;
				break;
			case "Tarzan Pack":
				current_id = 8;
				break;
			case "Bullking Pack":
				current_id = 9;
				break;
			case "Lee Pack":
				current_id = 10;
				break;
        }
        if (DUBUG)
        {
            PurchasePackSuccess(current_id);
        }
        IapManager.Purchase(current_id, false);
    }
    private void PuchaseVip()
    {
        if (DUBUG)
        {
            PurchaseVipSuccess(11,true,1498035149557);
        }

        IapManager.Purchase(11, false);
    }

    /// <summary>
    /// Each notifier is a single delegate; a later Set* call replaces the earlier one instead of
    /// adding to it. Until one is set, the call is skipped.
    /// </summary>
    private void RefreshUi(PuchaseProductBean bean)
    {
        if (m_notifyUi != null)
        {
            m_notifyUi(bean);
        }
    }

    private void ConsumeProduct(string type, int cost ,ConsumeInfo info, OnConsumeResult onResult){
        if (m_consumeResource != null)
        {
            m_consumeResource(type, cost,info,onResult);
        }
    }

    private void AddProduct(string resourceType, int addend){
        if (m_addResource != null) {
            m_addResource(resourceType, addend);
        }
    }

    public void SetNotifyUi(PurchaseManager.NotifyUi notify)
    {
        m_notifyUi = notify;
    }

    public void SetAddResource(PurchaseManager.AddResource addResource){
        m_addResource = addResource;
    }

    public void SetConsumeResource(PurchaseManager.ConsumeResource consumeResource){
        m_consumeResource = consumeResource;
    }

    /// <summary>
    /// Load returns at once after the first load, so this only makes sure the lists are filled. An
    /// unknown type returns null.
    /// </summary>
    public PackRecommendBean OutOfCurrency(string type, int outOfCurrencyNum)
    {
        ShopConfigmanager.Load();
        PackRecommendBean recommendBean;

        switch (type)
        {
            case "gem":
                recommendBean = DealOutOfCurrency(ShopConfigmanager.gemsBeans, outOfCurrencyNum, "UIRes/Shop/Gem/",true);
                break;
            case "coin":
                recommendBean = DealOutOfCurrency(ShopConfigmanager.coinsBeans, outOfCurrencyNum, "UIRes/Shop/Coin/",false);
                break;
            case "life":
                recommendBean = DealOutOfCurrency(ShopConfigmanager.lifesBeans, outOfCurrencyNum, "UIRes/Shop/Life/",false);
                break;
            default:
                recommendBean = null;
                break;
        }
        return recommendBean;
    }
    /// <summary>
    /// Deals the the out of currency
    /// </summary>
    /// <returns>The out of currency.</returns>
    /// <param name="currencyBeans">Currency beans.</param>
    /// <param name="outOfCurrencyNum">Out of currency number.</param>
    /// <param name="isTwoPack">Only gem number is two pack</param>
    private PackRecommendBean DealOutOfCurrency(List<GridItemBean> currencyBeans, int outOfCurrencyNum,string dirPath, bool isTwoPack)
    {
        string bigPicName = string.Empty;
        string smallPicName = string.Empty;
        int smallPackIndex = 0;
        int bigPackIndex = 0;
        int rewardNum = 0;
        for (int i = 0; i < currencyBeans.Count; i++)
        {
            GridItemBean bean = currencyBeans[i];
            rewardNum = int.Parse(bean.rewardNum);
            if (rewardNum >= outOfCurrencyNum)
            {
                bigPackIndex = !bean.name.Contains("Gem") && i == 0 ? i : i + 1;
                if (bigPackIndex >= currencyBeans.Count)
                {	
                    bigPackIndex = currencyBeans.Count - 1;
                }

                if (isTwoPack)
                {
                    smallPackIndex = i;
                }

                break;
            }
        }
        return new PackRecommendBean() { bigPack = currencyBeans[bigPackIndex], smallPack = currencyBeans[smallPackIndex] };
    }

	/// <summary>
	/// Checks if vip.
	/// </summary>
	/// <returns><c>true</c>, if if vip was checked, <c>false</c> otherwise.</returns>
	public static bool CheckIfVip(){
		bool result = false;
		JSONClass jsons = GetInstance().GetPurchaseProductJson();
		long purchaseTime = jsons["vip"]["purchase_time"].AsLong;

		if(purchaseTime != 0){
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Checks if purchase pack.
	/// </summary>
	/// <returns><c>true</c>, if if purchase pack was checked, <c>false</c> otherwise.</returns>
	public static bool CheckIfPurchasePack(string packName){
		bool result = false;
		JSONClass jsons = GetInstance().GetPurchaseProductJson();
		List<PackBean> packBeans = ShopConfigmanager.packBeans;
		bool isPurchase = jsons ["pack"] [packName].AsBool;
		if (isPurchase) {
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Position of the name in ShopDef.PRODUCT_NAMES plus 2, so the first entry gives 2. A name not
	/// in the list gives 1, since IndexOf returns -1.
	/// </summary>
	private int GetTabId(string name){
		return productName.IndexOf (name) + 2;
	}
}

/// <summary>
/// Carries the purchased item to the UI notifier; NotifyPanel matches on name and, for VIP, on
/// purchaseTime.
/// </summary>
public class PuchaseProductBean
{
	public int id {
		get;
		set;
	}
    public string name
    {
        get;
        set;
    }
    public long purchaseTime
    {
        get;
        set;
    }
}

/// <summary>
/// Pair of shop rows to offer when a currency runs short, chosen by DealOutOfCurrency.
/// </summary>
public class PackRecommendBean
{
    public GridItemBean bigPack { get; set; }
    public GridItemBean smallPack { get; set; }
}
