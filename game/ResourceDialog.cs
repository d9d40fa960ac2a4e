/*
 * Shows the shortfall dialog for one resource type and offers two ways to buy. For gems, both
 * buttons buy real-money packs. For coins or lives, the special button buys a recommended pack and
 * the normal button spends gems to cover exactly the missing amount. resourceType and mLackCount
 * are read in Start, which fills the labels and registers NotifyDialog with PurchaseManager.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 资源不足对话框
/// </summary>
public class ResourceDialog : AbstractDialog {
    public GameObject m_ResourceIcon;
    public GameObject m_SpecialPackText;
    public GameObject m_NormalPackText;
    public GameObject m_SpecialCostText;
    public GameObject m_NormalCostText;

    /// <summary>
	/// 获取或设置当前资源的类型
	/// </summary>
	private string mResourceType;

    public string resourceType
	{
		get{
			return mResourceType;
		}
		set{
			mResourceType = value;
            // The gem cost is computed here from mLackCount, so mLackCount must be set before
            // resourceType or the cost uses an old count.
            isGemDialog = mResourceType == "gem";
            if (!isGemDialog)
                mLackCountToGem = GetGemCost();
        }
	}
    /// <summary>
    /// Stays 999 for gem dialogs and for types that GetGemCost does not handle.
    /// </summary>
    private int mLackCountToGem = 999;

    public StatusBar mStatusBarController;

    /// <summary>
	/// 获取或设置缺少的资源数量
	/// </summary>
	public int mLackCount;

    private bool isGemDialog;

    public override void Start () 
	{
		base.Start ();
        Debug.Log("type=" + resourceType + " lackCount=" + mLackCount + " lackCountToGem=" + mLackCountToGem + " ");
        SetDialogData();

        PurchaseManager.GetInstance().SetNotifyUi(NotifyDialog);
    }
    /// <summary>
    /// 根据按钮点击的情况 来执行相应操作
    /// </summary>
    /// <param name="go"></param> 按钮的信息
    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "close":
                Dismiss();
                break;
            case "purchase_special":
                OnPurchasePack(mRecommendPack.bigPack);
                break;
            case "purchase_normal":
                if (isGemDialog)
                    OnPurchasePack(mRecommendPack.smallPack);
                else
                    mStatusBarController.ConsumeResource("gem", mLackCountToGem, OnPurchaseReslut);
                break;
            default:
                break;
        }
    }

    private PackRecommendBean mRecommendPack;

    // 初始化界面
    private void SetDialogData()
    {
        // PurchaseManager chooses the big and small packs for this type and shortfall.
        mRecommendPack = PurchaseManager.GetInstance().OutOfCurrency(mResourceType, mLackCount);
        var bigPack = mRecommendPack.bigPack;
        RectTransform rect = m_ResourceIcon.GetComponent<RectTransform>();

        rect.localScale = new Vector3(1.5f, 1.5f, 1);
        SceneUtil.SetImage(m_ResourceIcon, ResourceManager.LoadSprite(GetImageDirByType(mResourceType) + bigPack.picName, false));
        SceneUtil.SetTitle(m_SpecialPackText, bigPack.rewardNum);
        // Gem packs cost real money, hence the USD prefix; the other packs are priced in gems.
        SceneUtil.SetTitle(m_SpecialCostText, isGemDialog ? "USD " + bigPack.cost : "" + bigPack.cost);

        if (isGemDialog)
        {
            var smallPack = mRecommendPack.smallPack;
            SceneUtil.SetTitle(m_NormalPackText, smallPack.rewardNum);
            SceneUtil.SetTitle(m_NormalCostText, "USD " + smallPack.cost);
        }
        else
        {
            // For coins and lives, the normal row shows the shortfall and its gem price instead of
            // a pack.
            SceneUtil.SetTitle(m_NormalPackText, mLackCount + "");
            SceneUtil.SetTitle(m_NormalCostText, mLackCountToGem + "");
        }
    }
    /// <summary>
    /// 根据资源类型选择图片目录
    /// </summary>
    private string GetImageDirByType(String type)
    {
        // An unknown type keeps the empty directory, so the sprite path is just picName.
        string imageDir = "";
        switch (type)
        {
            case "coin":
                imageDir = ShopPanel.SHOP_COIN_DIR;
                break;
            case "gem":
                imageDir = ShopPanel.SHOP_GEM_DIR;
                break;
            case "life":
                imageDir = ShopPanel.SHOP_LIFE_DIR;
                break;
        }
        return imageDir;
    }
    public void OnPurchaseReslut(ConsumeResult result)
    {
        // The dialog closes whatever the result; only success adds the resource.
        Dismiss();
        if (result.isSuccess)
        {
            mStatusBarController.AddResource(mResourceType, mLackCount);
        }
    }
    private int GetGemCost()
    {
        int cost = 999;
        if (mResourceType == "coin")
        {
            // One gem per 100 units, rounded up: 250 missing coins cost 3 gems.
            cost = Mathf.CeilToInt(mLackCount / 100.0f);
        }
        else if (mResourceType == "life")
        {
            cost = Mathf.CeilToInt(mLackCount / 100.0f);
        }
        return cost;
    }
    private void OnPurchasePack(GridItemBean bean)
    {

        string purchaseName = bean.name.ToLower();
        // 购买的礼包名字中包含 gem => 内购（买宝石包）
        if (purchaseName.Contains("gem"))
        {
            PurchaseManager.GetInstance().PurchaseByGp(bean.name, "3");
        }
        // 购买礼包名字含有coin和life => 消耗宝石买
        else if (purchaseName.Contains("coin") || purchaseName.Contains("life"))
        {
            // This branch closes the dialog at once, while the gem branch waits for NotifyDialog.
            Dismiss();
            PurchaseManager.GetInstance().ConsumeGems(bean.cost, bean.name, "3");
        }
    }
    private void NotifyDialog(PuchaseProductBean bean)
    {
        // Closes on any purchase notification, whatever the bean holds.
        Dismiss();
    }
}
