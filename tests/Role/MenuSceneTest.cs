/*
 * Builds the menu scenes for tests. NewScene creates Main inactive with the scene script and a
 * DialogManagerNew. A test then adds the helpers, labels and prefabs its scene reads, and Open
 * wakes everything. Make creates nested objects by path and reuses the ones that already exist,
 * Label adds text to them, and Prefab registers an object under a resource path. Click and Press
 * drive the scene afterwards and Saved reads GameData; Gallery, ClothesScene, NewStatusBar and
 * PutResourceDialog assemble the pieces several scenes share.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Role, Clothes, Shop and Ranking scenes as their scripts find them: "Main" with the scene script, its helpers
/// and a DialogManagerNew, the objects found by name, the inspector fields and the prefabs they instantiate.
/// </summary>
public abstract class MenuSceneTest : GameTest
{
    /// <summary>
    /// Set by NewScene; the helpers that add to Main need NewScene to run first.
    /// </summary>
    protected GameObject Main;

    protected T NewScene<T>() where T : SceneMain
    {
        // Main starts inactive, so the scene script and the helpers added later do not wake before
        // Open.
        Main = Inactive("Main");
        T scene = Main.AddComponent<T>();
        // Dialogs are placed under a new "Canvas" object.
        Main.AddComponent<DialogManagerNew>().m_DialogCanvas = new GameObject("Canvas");
        return scene;
    }

    /// <summary>Wakes "Main", then the objects that find it, and runs the first frame.</summary>
    protected void Open(params GameObject[] later)
    {
        Main.SetActive(true);
        foreach (GameObject go in later)
            go.SetActive(true);
        Frames(1);
    }

    protected static void Click(SceneMain scene, string button)
    {
        // OnClick receives a new object that carries only the button's name, so no real button has
        // to exist.
        scene.OnClick(new GameObject(button));
    }

    /// <summary>A tap on a button that a script attached its own handler to.</summary>
    protected static void Press(string button)
    {
        // GameObject.Find sees only active objects; throws when the object or its Button is
        // missing.
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>The object at path below parent, made where missing.</summary>
    protected static GameObject Make(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string name in path.Split('/'))
            t = t.Find(name) ?? Child(t.gameObject, name).transform;
        return t.gameObject;
    }

    protected static GameObject Label(GameObject parent, string path)
    {
        GameObject go = Make(parent, path);
        go.AddComponent<TypogenicText2D>();
        return go;
    }

    protected static string Text(GameObject parent, string path)
    {
        // Throws when the path or its TypogenicText2D is missing.
        return parent.transform.Find(path).GetComponent<TypogenicText2D>().Text;
    }

    protected static GameObject Prefab(string path)
    {
        // Named after the last path segment; unlike LevelMapTest.Prefab it has no RectTransform
        // and no tag.
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        EngineHost.PutResource(path, go);
        return go;
    }

    protected static int Saved(string key)
    {
        return GameData.GetInstance().GetInt(key);
    }

    protected static GameObject NewStatusBar()
    {
        // Created inactive so that AddLife, AddGem and AddCoin are set before StatusBar wakes; the
        // caller activates it through Open.
        GameObject go = Inactive("StatusBar");
        StatusBar bar = go.AddComponent<StatusBar>();
        bar.m_AddLife = Child(go, "AddLife");
        bar.m_AddGem = Child(go, "AddGem");
        bar.m_AddCoin = Child(go, "AddCoin");
        return go;
    }

    protected GameObject Gallery(bool roleMode)
    {
        GameObject container = new GameObject("ChickenContainer");
        GameObject root = Prefab("ChickenRoot");
        Make(root, "Attachments/Projector").AddComponent<Projector>();
        ChickenGallery gallery = Main.AddComponent<ChickenGallery>();
        // Role passes true and ClothesScene passes false.
        gallery.m_RoleMode = roleMode;
        gallery.m_ChickenRootPrefab = root;
        gallery.m_Container = container.transform;
        gallery.m_ChickenTitle = Label(Main, "ChickenTitle").GetComponent<TypogenicText2D>();
        GameObject select = Child(Main, "SelectButton");
        // The select button gets one label for each of its states.
        foreach (string state in new[] { "Select", "Selected", "Coin", "Gem", "Package", "Locked", "SaveSuit" })
            Label(select, state);
        gallery.m_SelectButton = select.AddComponent<ImageState>();
        return select;
    }

    protected Clothes ClothesScene()
    {
        // ClothesScene does not call Open; the caller must.
        Clothes clothes = NewScene<Clothes>();
        Gallery(false);
        Main.AddComponent<PanelTabManager>();
        Main.AddComponent<ClothesGridManager>().m_ClothesManager = Main.AddComponent<ChickenClothesManager>();
        GameObject tabs = new GameObject("DecoratePanel");
        foreach (string tab in new[] { "TabHat", "TabGlasses", "TabTshirt", "TabSuit" })
        {
            Make(tabs, tab + "/Normal/Dot");
            Make(tabs, tab + "/Focus");
        }
        // The separator carries the tag Constant.TAB_SEPARATOR_NAME.
        Child(tabs, "Separator").tag = Constant.TAB_SEPARATOR_NAME;
        foreach (string grid in new[] { "HatGrid", "GlassesGrid", "TshirtGrid", "SuitGrids" })
            new GameObject(grid);
        new GameObject("ScrollRect").AddComponent<ScrollRect>();

        // The normal chicken prefab has a body mesh, hair and an animated "chicken_mo" part; the
        // hat prefab below has a bone and a mesh.
        GameObject chicken = Prefab("Chickens/normal");
        Make(chicken, "body/chicken_body").AddComponent<SkinnedMeshRenderer>();
        Make(chicken, "body/chicken_hair");
        Make(chicken, "chicken_mo").AddComponent<Animation>();
        GameObject hat = Prefab("NormalClothes/hat");
        Make(hat, "hat/bone");
        Make(hat, "hat/mesh/hat").AddComponent<SkinnedMeshRenderer>();
        GameObject item = Prefab(ClothesGridManager.GRID_ITEM_PATH);
        item.tag = "Button";
        item.AddComponent<Image>();
        Make(item, "icon").AddComponent<Image>();
        item.AddComponent<ClothesGridItem>();
        Prefab(RedDotManager.RED_POINT_PATH).AddComponent<Image>();
        Prefab(RedDotManager.LITTLE_RED_DOTPATH).AddComponent<Image>();
        return clothes;
    }

    /// <summary>The not-enough dialog that StatusBar opens for a resource.</summary>
    protected static void PutResourceDialog(string name)
    {
        // The prefab path is "Dialog/ResourceDialog/" plus name, e.g. "ResGemDialog" in the Role
        // test.
        GameObject go = Prefab("Dialog/ResourceDialog/" + name);
        ResourceDialog dialog = go.AddComponent<ResourceDialog>();
        dialog.m_ResourceIcon = Make(go, "Icon");
        dialog.m_ResourceIcon.AddComponent<Image>();
        dialog.m_SpecialPackText = Label(go, "SpecialPack");
        dialog.m_NormalPackText = Label(go, "NormalPack");
        dialog.m_SpecialCostText = Label(go, "SpecialCost");
        dialog.m_NormalCostText = Label(go, "NormalCost");
    }
}
