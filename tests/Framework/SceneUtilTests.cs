/*
 * Checks scene switches made through SceneUtil. The status bar's add-gem button goes from LevelMap
 * to Shop, and the Shop built there focuses TabGem. Back returns to LevelMap, clears sceneData and
 * records Shop as fromSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneUtilTests : FrameworkTest
{
    [Fact]
    public void ShopGetsTheTabAndGoesBackToTheSceneLeft()
    {
        SceneManager.LoadScene("LevelMap");
        NewMain().SetActive(true);
        StatusBar bar = StatusBar();
        // Attached again, as ShopPanel re-attaches on every tab: a doubled handler would leave from "Shop" too.
        SceneUtil.AttachNguiButtonsInViewTree(bar.transform, bar.OnClick, true);
        bar.m_AddGem.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Shop", ActiveScene);

        GameObject main = NewMain();
        Shop shop = main.AddComponent<Shop>();
        GameObject tabs = Child(main, "Tabs");
        // Each tab gets the Focus and UnFocus children that ShopTab switches between.
        foreach (string name in new[] { "TabCoin", "TabGem" })
        {
            GameObject tab = Child(tabs, name);
            Child(tab, "Focus");
            Child(tab, "UnFocus");
        }
        main.AddComponent<ShopTab>().tabsObject = tabs;
        main.SetActive(true);
        // ShopTab picks its tab during the first frame after activation.
        Frames(1);
        Assert.True(tabs.transform.Find("TabGem/Focus").gameObject.activeSelf);
        Assert.False(tabs.transform.Find("TabCoin/Focus").gameObject.activeSelf);

        shop.OnClick(new GameObject("Back"));
        Assert.Equal("LevelMap", ActiveScene);
        Assert.Null(SceneUtil.sceneData);
        Assert.Equal("Shop", SceneUtil.fromSceneName);
    }
}
