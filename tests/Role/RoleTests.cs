/*
 * Walks the Role scene through buying, selecting and upgrading characters. It builds the gallery,
 * a status bar and one run speed bar, and opens the scene with 2500 coins. It then moves with the
 * arrows and presses SelectButton and the upgrade button, checking coins, purchases, the chosen
 * character, the gem dialog and the switch to the Shop.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoleTests : MenuSceneTest
{
    [Fact]
    public void BuySelectAndUpgradeCharacters()
    {
        GameData data = GameData.GetInstance();
        data.SetInt("coin", 2500);
        Role role = NewScene<Role>();
        Gallery(true);
        GameObject statusBar = NewStatusBar();
        role.m_StatusBar = statusBar.GetComponent<StatusBar>();
        role.m_ChickenRank = Child(Main, "Rank").AddComponent<Image>();
        GameObject bar = Child(Main, "RunSpeed");
        RoleAttributeBar attribute = bar.AddComponent<RoleAttributeBar>();
        attribute.m_Attribute = ChickenConfigManager.KEY_RUN_SPEED;
        attribute.m_Icons = new Sprite[6];
        attribute.m_Icon = Child(bar, "Icon").AddComponent<Image>();
        attribute.m_Bar = Child(bar, "Bar").AddComponent<Image>();
        attribute.m_Title = Label(bar, "Title").GetComponent<TypogenicText2D>();
        attribute.m_Level = Label(bar, "Level").GetComponent<TypogenicText2D>();
        attribute.m_Cost = Label(bar, "Cost").GetComponent<TypogenicText2D>();
        attribute.m_Lv2 = Label(bar, "Lv2").GetComponent<TypogenicText2D>();
        role.m_RoleAtrributeBars = new[] { attribute };
        PutResourceDialog("ResGemDialog");
        Open(statusBar);

        Click(role, "ArrowRight");
        // Buying worker takes 2500 - 500 = 2000 coins and also selects it.
        Click(role, "SelectButton");
        Assert.Equal(500, Saved("coin"));
        Assert.True(data.GetJson("chickens_purchased")["worker"].AsBool);
        Assert.Equal("worker", data.GetString("chicken"));

        Click(role, "ArrowLeft");
        // normal needs no purchase and is selected again.
        Click(role, "SelectButton");
        Assert.Equal("normal", data.GetString("chicken"));
        // The run speed upgrade costs 200 coins (500 to 300); saved level 1 is shown as "2/3".
        Click(role, "Upgrade Button RunSpeed");
        Assert.Equal(1, data.GetJson("role_levels")["normal"]["run_speed"].AsInt);
        Assert.Equal(300, Saved("coin"));
        Assert.Equal("2/3", attribute.m_Level.Text);

        Click(role, "ArrowRight");
        Click(role, "ArrowRight");
        // Two steps right is ninja; with no gems the gem dialog opens with 80 missing, and ninja
        // stays unbought.
        Click(role, "SelectButton");
        Frames(1);
        ResourceDialog dialog = Main.GetComponent<DialogManagerNew>().m_DialogCanvas.GetComponentInChildren<ResourceDialog>();
        Assert.Equal("gem", dialog.resourceType);
        Assert.Equal(80, dialog.mLackCount);
        Assert.False(data.GetJson("chickens_purchased")["ninja"].AsBool);

        Click(role, "ArrowRight");
        // The next character is not bought here: selecting it opens the Shop on "TabPackage".
        Click(role, "SelectButton");
        Assert.Equal(new object[] { "Shop", "TabPackage" }, new[] { ActiveScene, SceneUtil.sceneData });
    }
}
