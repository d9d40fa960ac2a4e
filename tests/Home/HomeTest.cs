using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Home scene as Home finds it: "Main" (DialogManagerNew, GuideController, Home and its inspector fields),
/// "/Camera3D", "/ChickenRoot" (Animator, exit animation event relay, the character's box) and the StatusBar; the dialog
/// prefabs it shows.
/// </summary>
public abstract class HomeTest : GameTest
{
    protected Home Home;
    protected StatusBar Bar;
    protected GameObject ChickenRoot;
    protected GameObject DialogCanvas;

    protected GameData Data
    {
        get { return GameData.GetInstance(); }
    }

    /// <summary>Home entered as from Splash; a first run shows the start guide.</summary>
    protected void BuildHome(bool firstRun = false)
    {
        if (!firstRun)
        {
            Data.SetInt("have_guided_start", 1);
            Data.SetInt("have_guide_chest_open_now", 1);
        }
        SceneManager.LoadScene("Home");
        new GameObject("Camera3D").AddComponent<Camera>();
        ChickenRoot = new GameObject("ChickenRoot");
        ChickenRoot.AddComponent<Animator>();
        ChickenRoot.AddComponent<OnHomeChickenExitAnimationEndListener>();
        // The character's box stands before the camera, under the middle of the screen.
        GameObject chicken = Child(ChickenRoot, "ChickenCollider");
        chicken.transform.position = new Vector3(480, 320, 10);
        chicken.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
        DialogCanvas = new GameObject("DialogCanvas");

        GameObject main = Inactive("Main");
        main.AddComponent<DialogManagerNew>().m_DialogCanvas = DialogCanvas;
        GameObject guides = Inactive("GuideCanvas");
        Child(guides, "mask");
        Child(guides, "startGuide");
        main.AddComponent<GuideController>().m_GuideCanvas = guides.transform;
        Home = main.AddComponent<Home>();
        Home.m_RoleDot = Inactive("RoleDot");
        Home.settingDialogPrefab = SettingDialogPrefab();
        Home.m_UpdateDialogPrefab = UpdateDialogPrefab();
        PutGeneralDialog();

        GameObject bar = Inactive("StatusBar");
        Home.m_StatusBar = Bar = bar.AddComponent<StatusBar>();
        Bar.m_LifeText = Text(bar, "LifeText");
        Bar.m_GemText = Text(bar, "GemText");
        Bar.m_CoinText = Text(bar, "CoinText");
        Bar.m_AddLife = Child(bar, "AddLife");
        Bar.m_AddGem = Child(bar, "AddGem");
        Bar.m_AddCoin = Child(bar, "AddCoin");
        Bar.m_LifeCountDown = Text(bar, "LifeCountDown").gameObject;
        main.SetActive(true);
        bar.SetActive(true);
    }

    protected static TypogenicText2D Text(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<TypogenicText2D>();
    }

    /// <summary>A prefab held by an inspector field: under an inactive holder, it runs nothing and its copies are active.</summary>
    protected static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(Inactive("Assets").transform, false);
        return go;
    }

    /// <summary>Rows body/Options/Sound and Music, each with a toggle (child 2) holding the off and on images.</summary>
    static GameObject SettingDialogPrefab()
    {
        GameObject dialog = Prefab("SettingDialog");
        dialog.AddComponent<SettingDialog>();
        GameObject body = Child(dialog, "body");
        ButtonChild(body, "CheckUpdate");
        GameObject options = Child(body, "Options");
        foreach (string row in new[] { "Sound", "Music" })
        {
            GameObject option = Child(options, row);
            Child(option, "icon");
            Child(option, "label");
            GameObject toggle = ButtonChild(option, row + "ToggleButton");
            Child(toggle, "off");
            Child(toggle, "on");
        }
        return dialog;
    }

    static GameObject UpdateDialogPrefab()
    {
        GameObject dialog = Prefab("UpdateDialog");
        dialog.AddComponent<UpdateDialog>();
        dialog.AddComponent<TypogenicTextHolder2D>();
        GameObject content = Child(dialog, "body");
        ButtonChild(content, "PositiveButton");
        foreach (string name in new[] { "content", "Scroll View", "Viewport" })
            content = Child(content, name);
        GameObject text = new GameObject("Content", typeof(RectTransform));
        text.transform.SetParent(content.transform, false);
        text.AddComponent<TypogenicText2D>();
        return dialog;
    }

    static void PutGeneralDialog()
    {
        GameObject dialog = new GameObject("GeneralDialog");
        EngineHost.PutResource("Dialog/GeneralDialog", dialog);
        GeneralDialog general = dialog.AddComponent<GeneralDialog>();
        general.m_Title = Text(dialog, "title");
        general.m_Content = Text(dialog, "content");
        general.m_NegativeButton = ButtonChild(dialog, "NegativeButton");
        general.m_PositiveButton = ButtonChild(dialog, "PositiveButton");
        general.m_NegativeText = Text(general.m_NegativeButton, "text");
        general.m_PositiveText = Text(general.m_PositiveButton, "text");
    }

    protected static GameObject ButtonChild(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Button>();
        return go;
    }

    /// <summary>A tap on the dialog's button of that name, through the listener its Start attached.</summary>
    protected static void Click(Component dialog, string name)
    {
        foreach (Button button in dialog.GetComponentsInChildren<Button>(true))
            if (button.name == name)
                button.onClick.Invoke();
    }

    /// <summary>The back key pressed and released; the dialog it opened, its buttons attached.</summary>
    protected GeneralDialog PressBack()
    {
        EngineHost.SetKey(KeyCode.Escape, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.Escape, false);
        Frames(2);
        return Shown<GeneralDialog>();
    }

    protected T Shown<T>() where T : Component
    {
        return DialogCanvas.GetComponentInChildren<T>();
    }

    /// <summary>A mouse press and release on the character, in the middle of the screen.</summary>
    protected static void TapCharacter()
    {
        foreach (bool down in new[] { true, false })
        {
            EngineHost.SetMouseButton(0, down, new Vector3(480, 320, 0));
            Frames(1);
        }
    }

    protected static GameObject Named(string name)
    {
        return new GameObject(name);
    }
}
