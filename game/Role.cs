/*
 * Runs the character screen with the ChickenGallery found on the same GameObject. Clicks either
 * move or select in the gallery or, for upgrade buttons, start a coin purchase.
 * OnChickenFocused_From_ChickenGallery and OnPurchaseChicken_From_ChickenGallery take focus
 * changes and purchase requests. StatusBar.ConsumeResource is given OnPurchaseResult, which
 * unlocks the chicken or raises the attribute and logs an event. The chicken to show first can be
 * set statically before the scene starts.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/**
 * 角色属性界面
 */
public class Role : SceneMain
{
    /// <summary>
    /// These codes are stored in ConsumeInfo so that OnPurchaseResult can tell a chicken purchase
    /// from an attribute upgrade.
    /// </summary>
    private const int CODE_PURCHASE_CHICKEN = 1;
    private const int CODE_PURCHASE_ATTR = 2;

    public RoleAttributeBar[] m_RoleAtrributeBars;
    public StatusBar m_StatusBar;
    public Image m_ChickenRank;

    private ChickenGallery mChickenGallery;

    // 记录当前角色名字
    private string curChickenName;

    // 记录进入该界面时要显示的鸡名
    private static string sStartDisplayingChicken;

    public static void SetStartDisplayingChicken(string chickenName)
    {
        sStartDisplayingChicken = chickenName;
    }

    public override void Awake()
    {
        base.Awake();
        mChickenGallery = GetComponent<ChickenGallery>();
        // Entering this screen sets the role-guide flag to 1.
        GameData.GetInstance().SetInt(GameDataDef.KEY_HAVE_GUIDED_ROLE, 1);
        curChickenName = GameData.GetInstance().GetString(GameDataDef.KEY_CHICKEN, GameDataDef.DEFAULT_CHICKEN);
    }

    public override void Start()
    {
        base.Start();
        // The requested chicken is used once and then cleared, so a later visit without
        // SetStartDisplayingChicken does not reuse it.
        mChickenGallery.LoadChickens(sStartDisplayingChicken);
        sStartDisplayingChicken = null;
    }

    public override void OnClick(GameObject go)
    {
        bool handled = true;
        switch (go.name)
        {
            case "Back":
                OnBackKeyPressed();
                break;

            case "ArrowLeft":
                mChickenGallery.Focus(-1);
                break;

            case "ArrowRight":
                mChickenGallery.Focus(1);
                break;

            case "SelectButton":
                mChickenGallery.SelectChicken();
                break;

            default:
                handled = false;
                break;
        }
        if (handled)
        {
            return;
        }
        // Names not handled above reach here; an upgrade button only acts when the focused chicken
        // is already owned.
        if (go.name.IndexOf("Upgrade Button") >= 0 && mChickenGallery.IsCurrentChickenPurchased())
        {
            UpgradeChickenAttribute(go.name);
        }
    }

    public void OnChickenFocused_From_ChickenGallery(string chickenName)
    {
        foreach (RoleAttributeBar roleAtrributeBar in m_RoleAtrributeBars)
        {
            roleAtrributeBar.SetChicken(chickenName);
        }
        // The rank string from the chicken config picks the badge sprite; for example, rank "A"
        // loads UIRes/Role/chicken_rank_A.
        string rank = ChickenConfigManager.GetChickenRank(chickenName);
        Sprite rankSprite = ResourceManager.LoadSprite("UIRes/Role/chicken_rank_" + rank, true);
        SceneUtil.SetImage(m_ChickenRank.gameObject, rankSprite);
        // Kept so the level-up event in OnPurchaseResult names the chicken now on show.
        curChickenName = chickenName;
    }

    public void UpgradeChickenAttribute(string buttonName)
    {
        foreach (RoleAttributeBar roleAtrributeBar in m_RoleAtrributeBars)
        {
            // A bar matches when its GameObject name appears inside the button name; only the
            // first matching bar is used.
            if (buttonName.IndexOf(roleAtrributeBar.name) >= 0)
            {
                int cost = roleAtrributeBar.GetUpgradeCost();
                // A cost of zero or less is shown as "MAX" on the bar, so no purchase starts.
                if (cost <= 0)
                {
                    return;
                }

                ConsumeInfo consumeInfo = new ConsumeInfo();
                consumeInfo.code = CODE_PURCHASE_ATTR;
                consumeInfo.extra = roleAtrributeBar;
                m_StatusBar.ConsumeResource("coin", cost, consumeInfo, OnPurchaseResult);
                break;
            }
        }
    }

    public void OnPurchaseChicken_From_ChickenGallery(string arg)
    {
        // The argument is resource|chicken|cost, split into at most three parts; for example,
        // "Coin|worker|500" charges 500 coins for worker. Fewer parts throw.
        String[] args = arg.Split(new char[] { '|' }, 3);
        if (args.Length < 3)
        {
            throw new Exception("Not enough args when PurchaseChicken: " + arg);
        }
        string resource = args[0];
        string chickenName = args[1];
        string costText = args[2];
        int cost = 0;
        ConsumeInfo consumeInfo = new ConsumeInfo();
        // Coin and Gem both need a numeric cost, and int.Parse throws on anything else. Package
        // opens the Shop scene on its package tab, and an unknown resource does nothing.
        switch (resource)
        {
            case "Coin":
                cost = int.Parse(costText);
                consumeInfo.code = CODE_PURCHASE_CHICKEN;
                consumeInfo.extra = chickenName;
                m_StatusBar.ConsumeResource("coin", cost, consumeInfo, OnPurchaseResult);
                break;
            case "Gem":
                cost = int.Parse(costText);
                consumeInfo.code = CODE_PURCHASE_CHICKEN;
                consumeInfo.extra = chickenName;
                m_StatusBar.ConsumeResource("gem", cost, consumeInfo, OnPurchaseResult);
                break;
            case "Package":
                SceneUtil.GotoScene("Shop", SceneManager.GetActiveScene().name, 0, "TabPackage");
                break;
        }
    }

    public void OnPurchaseResult(ConsumeResult result)
    {
        // Failed purchases are ignored here.
        if (result.isSuccess)
        {
            switch (result.info.code)
            {
                case CODE_PURCHASE_CHICKEN:
                    string chickenName = result.info.extra as string;
                    Debug.Log("unlock chicken name = " + chickenName);
                    // SendMessage calls OnChickenPurchased_From_Role on every script of this
                    // GameObject.
                    SendMessage("OnChickenPurchased_From_Role", chickenName);
                    int index = -1;
                    // Maps the chicken to the index reported in the unlock event; names not listed
                    // report -1.
                    switch (chickenName)
                    {
                        case "worker":
                            index = 1;
                            break;
                        case "ninja":
                            index = 2;
                            break;
                        case "lawyer":
                            index = 3;
                            break;
                        case "wrestler":
                            index = 4;
                            break;

                    }
                    AppUtils.Upload101WithTab("chicken_character_unlock", string.Empty, index);
                    break;
                case CODE_PURCHASE_ATTR:
                    if (result.info.extra is RoleAttributeBar)
                    {
                        RoleAttributeBar roleAttr = result.info.extra as RoleAttributeBar;
                        // The event index is the bar's one-based position in m_RoleAtrributeBars,
                        // matched by name, so the third bar reports 3.
                        for (int i = 0; i < m_RoleAtrributeBars.Length; i++)
                        {
                            if (roleAttr.name == m_RoleAtrributeBars[i].name)
                            {
                                AppUtils.Upload101WithTab("chicken_" + curChickenName + "_levelup", string.Empty, i + 1);
                                break;
                            }
                        }
                        // Raising the level also refreshes the bar's level text, cost and
                        // progress.
                        roleAttr.UpgradeAttribute();
                    }
                    break;
            }
        }
    }
    protected override void OnBackKeyPressed()
    {
        SceneUtil.GotoScene("Home");
    }
}
