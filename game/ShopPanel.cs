/*
 * Builds and switches the shop's item panels and routes item clicks to PurchaseManager. Each panel
 * is instantiated from Resources the first time its tab is chosen and kept afterwards. Click
 * handlers are re-attached over the whole view after every switch. Start registers NotifyPanel
 * with PurchaseManager, so completed pack and VIP purchases update the built items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour {

    public const string SHOP_COIN_DIR = "UIRes/Shop/Coin/";
    public const string SHOP_LIFE_DIR = "UIRes/Shop/Life/";
    public const string SHOP_GEM_DIR = "UIRes/Shop/Gem/";
    public const string SHOP_PACKAGE_DIR = "UIRes/Shop/Package/";

	private List<GameObject> tabs = new List<GameObject>();
    private List<GameObject> coinGos = new List<GameObject>();
    private List<GameObject> gemGos = new List<GameObject>();
    private List<GameObject> lifeGos = new List<GameObject>();
    private List<GameObject> packageGos = new List<GameObject>();

    private GameObject coinPanel;
    private GameObject gemPanel;
    private GameObject lifePanel;
    private GameObject packagePanel;
    private GameObject vipPanel;

    /// <summary>
    /// Every panel ShowPanel toggles; the VIP panel joins the list only after it is first built.
    /// </summary>
    private List<GameObject> panels = new List<GameObject>();
    private GameObject panel;

    private List<string> puchasedPackNames = new List<string>();

    private GameData gameData;

    private bool setClick = false;

    /// <summary>
    /// Looks up scene objects by name, so the panels must already exist in the scene when Awake
    /// runs.
    /// </summary>
    void Awake()
    {
        coinPanel = GameObject.Find("CoinPanel");
        gemPanel = GameObject.Find("GemPanel");
        lifePanel = GameObject.Find("LifePanel");
        packagePanel = GameObject.Find("PackagePanel");
        panel = GameObject.Find("Panel");

        panels.Add(coinPanel);
        panels.Add(lifePanel);
        panels.Add(packagePanel);
        panels.Add(gemPanel);
    }

	// Use this for initialization
	void Start () {
        gameData = GameData.GetInstance();
        // Replaces any earlier notifier, because PurchaseManager holds only one.
        PurchaseManager.GetInstance().SetNotifyUi(new PurchaseManager.NotifyUi(NotifyPanel));
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Coin and life items are bought with gems, using the text of the item's "title" child as the
    /// gem cost. All other items go to the store. Tab objects are ignored here and handled by Shop.
    /// </summary>
    void OnClick(GameObject go)
    {
        Debug.Log("GameObject go " + go);
        string goName = go.name;
        if (goName.Contains("Tab"))
        {
            return;
        }

        if (goName.Contains("Coins") || goName.Contains("Lifes"))
        {
			string cost = go.transform.FindChild ("title").GetComponent<TypogenicText2D> ().Text;
			PurchaseManager.GetInstance ().ConsumeGems (cost, goName, "1");
        }
        else
        {
			PurchaseManager.GetInstance().PurchaseByGp(goName,"1");
        }
    }

    /// <summary>
    /// "Gem" is tested with Contains and last, so names ending in Coin, Life, Package or Vip win
    /// first. Each list is built only while empty, so switching tabs again only shows the panel.
    /// </summary>
    void ShopPanel_SetPanel(string name)
    {
		if (name.EndsWith ("Coin")) {
			ShowPanel (coinPanel);
			if(coinGos.Count == 0){
				List<GridItemBean> coinBeans = ShopConfigmanager.coinsBeans;
				for (int i = 0; i < coinBeans.Count; i++) {
					GridItemBean bean = coinBeans [i];
					GameObject coinGo = Instantiate (Resources.Load ("UIRes/Shop/GridItem"), coinPanel.transform) as GameObject;
					coinGo.name = coinGo.name + "_" + bean.cost;
					GridItem item = coinGo.transform.GetComponent<GridItem> ();
					item.SendMessage ("SetCost", bean.cost + string.Empty);
					item.SendMessage ("SetNum", bean.rewardNum + string.Empty);
					item.SendMessage ("SetIcon",SHOP_COIN_DIR+ bean.picName);
					item.SendMessage ("SetButtonName", bean.name);
					coinGos.Add (coinGo);
				}
			}
		} else if (name.EndsWith ("Life")) {
			ShowPanel (lifePanel);
			if(lifeGos.Count == 0){
				List<GridItemBean> lifeBeans = ShopConfigmanager.lifesBeans;
				for (int i = 0; i < lifeBeans.Count; i++) {
					GridItemBean bean = lifeBeans [i];
					GameObject lifeGo = Instantiate (Resources.Load ("UIRes/Shop/GridItem"), lifePanel.transform) as GameObject;
					lifeGo.name = lifeGo.name + "_" + bean.cost;
					lifeGo.SendMessage ("SetCost", bean.cost + string.Empty);
					lifeGo.SendMessage ("SetNum", bean.rewardNum + string.Empty);
					lifeGo.SendMessage ("SetIcon",SHOP_LIFE_DIR+ bean.picName);
					lifeGo.SendMessage ("SetButtonName", bean.name);
					lifeGos.Add (lifeGo);
				}
			}
		} else if (name.EndsWith ("Package")) {
			ShowPanel (packagePanel);
			if(packageGos.Count == 0){
				List<PackBean> packBeans = ShopConfigmanager.packBeans;
				for (int i = 0; i < packBeans.Count; i++) {
					PackBean bean = packBeans [i];
					Transform packageGrid = packagePanel.transform.Find ("PackageGridlayout");
					GameObject packageGo = Instantiate (Resources.Load ("UIRes/Shop/Packageitem"), packageGrid) as GameObject;
					packageGo.name = packageGo.name + "_" + bean.name;
					packageGo.SendMessage ("SetContentText", bean.GetRewardName(bean.rewardName));
					packageGo.SendMessage ("SetContentIcon", new List<string>(bean.picNames));
					packageGo.SendMessage ("SetTitle", bean.name);
					packageGo.SendMessage ("SetPrice", "Usd " + bean.cost);
					packageGo.SendMessage ("SetButtonName", bean.name);
					packageGos.Add (packageGo);
				}

				// Purchased packs are moved to the end of the grid. This relies on packageGos
				// having the same order as packBeans.
				for(int i=0;i<packageGos.Count;i++){
					PackBean bean = packBeans[i];
					GameObject packageGo = packageGos[i];
					bool isPurchase = PurchaseManager.CheckIfPurchasePack(bean.name);
					packageGo.SendMessage("SetPurchased",isPurchase);
					int siblingIndex = packageGo.transform.GetSiblingIndex();
					packageGo.transform.SetSiblingIndex(isPurchase?packBeans.Count:siblingIndex);
				}
			}
		} else if (name.EndsWith ("Vip")) {
			// The buy button is renamed to the VIP row name so its click reaches PurchaseByGp's
			// "Vip_Subscription" branch and NotifyPanel can find it at "Panel/Vip_Subscription".
			// It is hidden when CheckIfVip already reports VIP.
			if (vipPanel == null) {
				Transform panelRoot = GameObject.Find ("Panel").transform;
				vipPanel = Instantiate (Resources.Load ("UIRes/Shop/VipPanel"), panelRoot) as GameObject;
				Transform buyButton = vipPanel.transform.Find ("Panel/BuyButton");
				buyButton.name = ShopConfigmanager.vipBean.name;

				bool isVip = PurchaseManager.CheckIfVip();
				buyButton.gameObject.SetActive(!isVip);
				panels.Add (vipPanel);
			}
			ShowPanel (vipPanel);
		} else if (name.Contains ("Gem")) {
			ShowPanel (gemPanel);
			if(gemGos.Count == 0){
				List<GridItemBean> gemBeans = ShopConfigmanager.gemsBeans;
				for (int i = 0; i < gemBeans.Count; i++) {
					GridItemBean bean = gemBeans [i];
					GameObject gemGo = Instantiate (Resources.Load ("UIRes/Shop/GridGemItem"), gemPanel.transform) as GameObject;
					gemGo.name = gemGo.name + "_" + bean.cost;
					GridItem item = gemGo.transform.GetComponent<GridItem> ();
					item.SendMessage ("SetCost", bean.cost + " USD");
					item.SendMessage ("SetNum", bean.rewardNum);
					item.SendMessage ("SetIcon",SHOP_GEM_DIR+ bean.picName);
					item.SendMessage ("SetButtonName", bean.name);
					gemGos.Add (gemGo);
				}
			}
		}
		// Runs after every switch so newly created items also get the OnClick handler.
		SceneUtil.AttachNguiButtonsInViewTree (panel.transform, new OnClickDelegate (OnClick), true);
    }

    /// <summary>
    /// Matches panels by name and hides every other panel in the list.
    /// </summary>
    private void ShowPanel(GameObject go)
    {
        for (int i = 0; i < panels.Count; i++)
        {
            if (panels[i].name == go.name)
            {
                go.SetActive(true);
            }
            else
            {
                panels[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Gem purchases send null and are ignored. A purchased pack is moved to the end of the grid
    /// and marked purchased. The VIP button is hidden only if the VIP panel was built and the
    /// purchase time is nonzero.
    /// </summary>
    private void NotifyPanel(PuchaseProductBean bean)
    {
        if (bean == null)
        {
            return;
        }

        if (bean.name.Contains("Pack"))
        {
            for (int i = 0; i < packageGos.Count; i++)
            {
                GameObject packageGo = packageGos[i];
                if (packageGo.name.Contains(bean.name))
                {
                    Debug.Log("GetSiblingIndex " + packageGo.transform.GetSiblingIndex());
                    packageGo.transform.SetSiblingIndex(packageGos.Count);
                    packageGo.SendMessage("SetPurchased", true);
                }
            }
        }
        else if (bean.name.Contains("Vip_Subscription") && vipPanel != null && bean.purchaseTime != 0)
        {
            Transform buyButton = vipPanel.transform.Find("Panel/Vip_Subscription");
            buyButton.gameObject.SetActive(false);
        }
    }
}
