/*
 * Builds the Shop scene with its four tabs, panels, grid item prefabs and package prefab, and adds
 * a status bar. The tests buy through the buttons the shop names after its products and check
 * gems, coins, lives and unlocked characters. Gem and pack purchases take effect only after
 * Billing.Store is set paid.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : MenuSceneTest
{
    Shop OpenShop()
    {
        Shop shop = NewScene<Shop>();
        GameObject tabs = new GameObject("Tabs");
        // Each tab has Focus and UnFocus children.
        foreach (string tab in new[] { "TabCoin", "TabLife", "TabGem", "TabPackage" })
        {
            Make(tabs, tab + "/Focus");
            Make(tabs, tab + "/UnFocus");
        }
        Main.AddComponent<ShopTab>().tabsObject = tabs;
        Main.AddComponent<ShopPanel>();
        GameObject panel = new GameObject("Panel");
        foreach (string name in new[] { "CoinPanel", "GemPanel", "LifePanel", "PackagePanel/PackageGridlayout" })
            Make(panel, name);
        // Both grid item prefabs share one layout: a count label, a buy button with a title, and
        // an icon.
        foreach (string path in new[] { "UIRes/Shop/GridItem", "UIRes/Shop/GridGemItem" })
        {
            GameObject item = Prefab(path);
            Label(item, "grid_num");
            Make(item, "BuyButton").AddComponent<Button>();
            Label(item, "BuyButton/title");
            Make(item, "bg/item_icon").AddComponent<Image>();
            item.AddComponent<GridItem>();
        }
        GameObject pack = Prefab("UIRes/Shop/Packageitem");
        Label(pack, "Title/title_text");
        // A pack shows three content lines, each with a label and an icon.
        for (int i = 0; i < 3; i++)
        {
            Label(pack, "PackageContent" + i + "/content");
            Make(pack, "PackageContent" + i + "/icon").AddComponent<Image>();
        }
        Make(pack, "PackageBuyButton").AddComponent<Button>();
        Label(pack, "PackageBuyButton/price_text");
        pack.AddComponent<PackageItem>();
        Open(NewStatusBar());
        return shop;
    }

    [Fact]
    public void CoinsAndLivesForGemsAndGemsOnlyWhenPaid()
    {
        GameData.GetInstance().SetInt("gem", 100);
        Shop shop = OpenShop();

        Press("Coins_1000");
        // 1000 coins cost 10 gems: 100 to 90.
        Assert.Equal(new[] { 90, 1000 }, new[] { Saved("gem"), Saved("coin") });
        Click(shop, "TabLife");
        Press("Lifes_5");
        // 5 lives cost another 10 gems: 90 to 80.
        Assert.Equal(new[] { 80, 5 }, new[] { Saved("gem"), Saved("life") });

        Click(shop, "TabGem");
        Press("Gems_100");
        // While unpaid, the gem purchase changes nothing.
        Assert.Equal(80, Saved("gem"));
        Billing.Store.SetPaid(0);
        Press("Gems_100");
        // After SetPaid(0) the same press adds 100 gems: 80 to 180.
        Assert.Equal(180, Saved("gem"));
    }

    [Fact]
    public void PaidPackUnlocksItsCharacterAndGems()
    {
        Shop shop = OpenShop();
        Click(shop, "TabPackage");
        Billing.Store.SetPaid(7);
        // The paid pack unlocks swordsman, leaves 500 gems, and is recorded so that
        // CheckIfPurchasePack reports it.
        Press("Pack_Swordsman Pack");
        Assert.True(GameData.GetInstance().GetJson("chickens_purchased")["swordsman"].AsBool);
        Assert.Equal(500, Saved("gem"));
        Assert.True(PurchaseManager.CheckIfPurchasePack("Pack_Swordsman Pack"));
        // A bought pack hides its buy button.
        Assert.Null(GameObject.Find("Pack_Swordsman Pack"));
    }
}
