/*
 * Checks the Clothes scene's tabs and grids against the unlocked suits stored in GameData. The
 * tests cover which items each grid lists, what trying an item on adds to the chicken model, how
 * red dots clear and what the select button saves. Each test seeds GameData or resources first,
 * then calls ClothesScene and Open, because the grids are filled from the data present at that
 * point.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ClothesTests : MenuSceneTest
{
    /// <summary>
    /// Lists the names of a grid's direct children in sibling order.
    /// </summary>
    static string[] Items(string grid)
    {
        return GameObject.Find(grid).transform.Cast<Transform>().Select(t => t.name).ToArray();
    }

    [Fact]
    public void TabShowsItemsAndTheTriedOnHatIsSaved()
    {
        GameData data = GameData.GetInstance();
        data.SetString("suit_unlock", "[\"hat_cowboy\"]");
        // The same hat won twice leaves two red-dot entries.
        data.SetString("suit_set_red_dot", "[\"hat_cowboy\",\"hat_cowboy\"]");
        Clothes clothes = ClothesScene();
        Open();

        // Only hat_cowboy is unlocked, so the hat grid holds the default hat followed by it.
        Assert.Equal(new[] { "hat_normal", "hat_cowboy" }, Items("HatGrid"));
        GameObject.Find("HatGrid/hat_cowboy").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // Trying the hat on puts its model under the chicken and clears both duplicate red-dot
        // entries at once.
        Assert.NotNull(GameObject.Find("ChickenRoot(Clone)_normal/hat_cowboy"));
        Assert.Equal(0, data.GetArray("suit_set_red_dot").Count);

        Press("TabGlasses");
        Assert.Equal(new[] { "glasses_normal" }, Items("GlassesGrid"));
        // Switching tabs removes the hat grid rather than hiding it.
        Assert.Null(GameObject.Find("HatGrid"));
        Click(clothes, "SelectButton");
        // Select saves the worn chicken and hat. Slots never set are saved as empty strings.
        Assert.Equal(new[] { "normal", "hat_cowboy", "", "", "" },
            new[] { "chicken", "hat", "glasses", "tshirt", "suit" }.Select(k => data.GetString(k)));
    }

    [Fact]
    public void TriedOnGlassesClearTheirTabDot()
    {
        GameData data = GameData.GetInstance();
        // Glasses with no model of their own, and a background before the tabs.
        data.SetString("suit_unlock", "[\"glasses_monocle\"]");
        data.SetString("suit_set_red_dot", "[\"glasses_monocle\"]");
        ClothesScene();
        Child(GameObject.Find("DecoratePanel"), "Background").transform.SetSiblingIndex(0);
        Open();
        // The tab's dot is the second child of its Normal state.
        GameObject dot = GameObject.Find("DecoratePanel/TabGlasses/Normal").transform.GetChild(1).gameObject;

        Press("TabGlasses");
        Press("GlassesGrid/glasses_monocle");
        // The monocle adds nothing under the chicken, yet its red dot is still cleared, and the
        // tab dot stays off after leaving the tab.
        Assert.Null(GameObject.Find("ChickenRoot(Clone)_normal/glasses_monocle"));
        Assert.Equal(0, data.GetArray("suit_set_red_dot").Count);
        Press("TabHat");
        Assert.False(dot.activeSelf);
    }

    [Fact]
    public void SuitTabLeavesOutAPlainChickenRow()
    {
        string sheet = File.ReadAllText(Path.Combine(EngineHost.ResourcesFolder, "Excel2Json", "chicken_Sheet1.json"));
        // One row is inserted just before the sheet's closing bracket. sLoad is cleared so
        // ChickenConfigManager reads the changed sheet on its next Load.
        EngineHost.PutResource("Excel2Json/chicken_Sheet1", new TextAsset(sheet.Insert(sheet.LastIndexOf(']'),
            ",{\"name\":\"normal_gold\",\"title\":\"Gold Chicken\",\"unlock_type\":\"Coin\",\"unlock_description\":\"5000\"}")));
        FieldInfo loaded = typeof(ChickenConfigManager).GetField("sLoad", BindingFlags.Static | BindingFlags.NonPublic);
        loaded.SetValue(null, false);
        try
        {
            ClothesScene();
            Open();
            Press("TabSuit");
            // The suit grid lists only the three suits and leaves the added normal_gold row out.
            Assert.Equal(new[] { "suit_worker", "suit_ninja", "suit_swordsman" }, Items("SuitGrids"));
        }
        finally
        {
            // The next Load reads the shipped sheet again.
            loaded.SetValue(null, false);
        }
    }

    [Fact]
    public void OwnedCharacterShowsItsOwnUnlockText()
    {
        // ninja is marked purchased. Its prefab gets body and hair meshes, and the hair texture is
        // named suit_ninja_red_hat.
        GameData.GetInstance().SetString("chickens_purchased", "{\"ninja\":true}");
        Clothes clothes = ClothesScene();
        GameObject ninja = Prefab("Chickens/ninja");
        Make(ninja, "body/bone/mesh");
        Make(ninja, "hair/bone/mesh").AddComponent<SkinnedMeshRenderer>().material.mainTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = "suit_ninja_red_hat" };
        GameObject select = Main.transform.Find("SelectButton").gameObject;
        Open();

        // Moving right to the owned character shows its Gem unlock text of 80 and an empty Coin
        // text.
        Click(clothes, "ArrowRight");
        Assert.Equal("80", Text(select, "Gem"));
        Assert.Equal("", Text(select, "Coin"));
    }
}
