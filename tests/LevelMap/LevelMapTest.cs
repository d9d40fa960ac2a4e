/*
 * Builds the LevelMap scene in memory for tests. Build loads the scene and registers every prefab
 * path listed in PutPrefabs. It then wires the inactive Main and StatusBar objects with their
 * scripts, fields and children, and switches both on last. Enter then delivers the server time and
 * runs two frames, so subclasses put save values first, then call Build and Enter, then tap parts
 * and read state back. Text, Tap, Shown, Click, Level and Chest find objects after that, and
 * ChestJson, SaveChests and Slot write and read the "chests" save as JSON.
 */
using System;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The LevelMap scene as its scripts find it: "Main" with the map, dialogs, chests and guide, the status bar,
/// the island pager, and the island, level, chest and dialog prefabs.</summary>
public abstract class LevelMapTest : GameTest
{
    /// <summary>
    /// A fixed time in milliseconds that Enter sends as the server time; the tests compute saved
    /// life timestamps from it.
    /// </summary>
    protected const long Now = 1765432100000;
    /// <summary>
    /// One hour in milliseconds.
    /// </summary>
    protected const long Hour = 3600000;
    protected LevelMap Map;
    protected GameObject Islands, DialogCanvas, ChestLayout, FreeChestLayout;

    protected static GameData Data => GameData.GetInstance();

    protected void Build()
    {
        SceneManager.LoadScene("LevelMap");
        PutPrefabs();
        new GameObject("BG1").AddComponent<Image>();
        new GameObject("BG2").AddComponent<Image>();
        new GameObject("StarCollected").AddComponent<TypogenicText2D>();
        Islands = new GameObject("Islands");
        // The ScrollRect's content is a Part named "Content", and the tests look up islands below
        // it by paths such as "Content/Sunny Island".
        Islands.AddComponent<ScrollRect>().content = (RectTransform)Part(Islands, "Content").transform;
        Islands.AddComponent<TypogenicText2D>();
        PageSlider slider = Islands.AddComponent<PageSlider>();

        // Main and StatusBar start inactive so that every field set below is in place before their
        // scripts wake; both are switched on only at the end of Build.
        GameObject main = Inactive("Main"), bar = Inactive("StatusBar");
        StatusBar status = bar.AddComponent<StatusBar>();
        status.m_AddLife = Child(bar, "AddLife");
        status.m_AddGem = Child(bar, "AddGem");
        status.m_AddCoin = Child(bar, "AddCoin");
        Map = main.AddComponent<LevelMap>();
        Map.m_StatusBar = bar;
        Map.m_IslandGrayMaterial = Resources.Load<Material>("Materials/IslandGray");
        // DialogCanvas is kept in a field because Shown searches the open dialogs under it.
        main.AddComponent<DialogManagerNew>().m_DialogCanvas = DialogCanvas = new GameObject("DialogCanvas");
        ChestManager chests = main.AddComponent<ChestManager>();
        // ChestLayout is kept in a field because Chest(index) reads the children of this object.
        chests.m_ChestLayout = (ChestLayout = new GameObject("Chests")).transform;
        chests.m_FreeChestLayout = (FreeChestLayout = new GameObject("FreeChest")).transform;
        chests.m_StatusBar = bar;
        GameObject guides = new GameObject("GuideCanvas");
        // GuideCanvas gets one plain child for each of these names.
        foreach (string guide in new[] { "mask", "chestGuide", "openNowGuide", "afterGetReward", "backGuide" })
            Child(guides, guide);
        main.AddComponent<GuideController>().m_GuideCanvas = guides.transform;
        slider.m_Listener = main.AddComponent<LevelMapPageSliderListener>();
        main.SetActive(true);
        bar.SetActive(true);
    }

    /// <summary>The server time reply, then the first frames (scripts start, a dialog shown at start starts).</summary>
    protected void Enter()
    {
        // Now goes into the message's extra field as decimal text.
        Map.HandleMessage(HostMessage(4497, extra: "" + Now));
        Frames(2);
    }

    /// <summary>
    /// Registers under its resource path each prefab the tests need, with the parts, scripts and
    /// buttons they later read or tap.
    /// </summary>
    static void PutPrefabs()
    {
        // The island frame carries an "island" image and a "lock" that starts hidden; the map test
        // checks both on each island.
        GameObject frame = Prefab("UIRes/Island/IslandFrame", null);
        Part(frame, "island");
        Part(frame, "lock").SetActive(false);
        foreach (string path in ResourceDef.LEVEL_PREFABS)
        {
            // Every level prefab has a TypogenicTextHolder2D, a label, and an enabled and a
            // disabled form of each of three stars; Level(id) finds the instances by that holder
            // component.
            GameObject level = Prefab(path, typeof(TypogenicTextHolder2D), "label", "Star1", "Star1Disabled", "Star2", "Star2Disabled", "Star3", "Star3Disabled");
            // The "time" part sits inside "cloud".
            Part(Part(level, "cloud"), "time");
        }
        // states and scripts are parallel arrays: state i is built with script i, so two states
        // share ChestTapToUnlock, two ChestCountdown and two ChestOpenNow.
        string[] states = { "ChestTapToUnlock", "ChestFree", "ChestCountDown", "ChestFreeCountDown", "ChestOpenNow", "ChestFreeOpen", "ChestEmpty", "ChestAdd" };
        Type[] scripts = { typeof(ChestTapToUnlock), typeof(ChestTapToUnlock), typeof(ChestCountdown), typeof(ChestCountdown), typeof(ChestOpenNow), typeof(ChestOpenNow), typeof(ChestEmpty), typeof(ChestAdd) };
        for (int i = 0; i < states.Length; i++)
            Part(Prefab(ChestManager.PATH_RES_CHEST + states[i], scripts[i]), "chest");
        Prefab("Dialog/ChestDialog/GetNewChestDialog", typeof(GetNewChestDialog), "getReward");
        Prefab("Dialog/ChestDialog/NoPositionDialog", typeof(NoPositionDialog), "cancel", "close", "purchase", "watchAD");
        Prefab("Dialog/ChestDialog/OpenNowDialog", typeof(OpenNowDialog), "close", "purchase", "watchAD");
        Prefab("Dialog/ChestDialog/WaitingDialog", typeof(WaitingDialog), "close", "purchase", "watchAD");
        Prefab("Dialog/ChestDialog/GetRewardDialog", typeof(GetRewardDialog), "done", "adReward");
        Prefab("Dialog/ResourceDialog/ResLifeDialog", typeof(ResourceDialog), "close", "purchase_normal", "purchase_special");
    }

    /// <summary>A prefab tagged with its path, its script's GameObject fields filled with parts, and its buttons.</summary>
    protected static GameObject Prefab(string path, Type script, params string[] buttons)
    {
        // Named after the last path segment, e.g. "UIRes/Island/IslandFrame" gives "IslandFrame";
        // a path without '/' keeps its whole text, because LastIndexOf returns -1 and -1 + 1 is 0.
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(RectTransform));
        EngineHost.PutResource(path, go);
        // The path is stored as the tag, so a test can tell which prefab a level was made from by
        // comparing its tag with the path.
        go.tag = path;
        if (script != null)
        {
            Component c = go.AddComponent(script);
            // Each public GameObject field of the script gets a new Part named after the field, so
            // none of those fields is null when the script runs.
            foreach (FieldInfo f in script.GetFields())
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, Part(go, f.Name));
        }
        // Each button name becomes a Part carrying a Button, which Tap and Click invoke.
        foreach (string b in buttons)
            Part(go, b).AddComponent<Button>();
        return go;
    }

    /// <summary>
    /// A named child with both an Image and a TypogenicText2D, so one part can be read either as an
    /// image or as a label.
    /// </summary>
    protected static GameObject Part(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Image>();
        go.AddComponent<TypogenicText2D>();
        return go;
    }

    /// <summary>
    /// Reads the first TypogenicText2D on go or below it, inactive ones included.
    /// </summary>
    protected static string Text(GameObject go) => go.GetComponentInChildren<TypogenicText2D>(true).Text;

    /// <summary>
    /// Runs the Button's click listeners directly; throws if go has no Button.
    /// </summary>
    protected static void Tap(GameObject go) => go.GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// The first T under DialogCanvas, or null when no such dialog is open.
    /// </summary>
    protected T Shown<T>() where T : Component => DialogCanvas.GetComponentInChildren<T>();

    /// <summary>
    /// Taps the child named button on the open dialog; Transform.Find also accepts a path.
    /// </summary>
    protected void Click(string button) => Tap(Shown<AbstractDialog>().transform.Find(button).gameObject);

    /// <summary>
    /// Finds the level whose holder is named "level_" plus id, e.g. "level_3"; when none matches,
    /// Array.Find gives null and reading gameObject throws.
    /// </summary>
    protected GameObject Level(int id) => Array.Find(Islands.GetComponentsInChildren<TypogenicTextHolder2D>(), h => h.name == "level_" + id).gameObject;

    /// <summary>
    /// A slot, taken from ChestLayout's children in child order.
    /// </summary>
    protected GameObject Chest(int index) => ChestLayout.transform.GetChild(index).gameObject;

    /// <summary>
    /// All three values are written as JSON strings, including start and the interval that
    /// ChestConfigManager gives for the type.
    /// </summary>
    protected static string ChestJson(ChestType type, long start) =>
        "{\"start_timestamp\":\"" + start + "\",\"chest_type\":\"" + type + "\",\"interval_timestamp\":\"" + ChestConfigManager.GetChestIntervalTimestamp(type) + "\"}";

    /// <summary>
    /// An empty slot carries start -1.
    /// </summary>
    protected static readonly string EmptySlot = ChestJson(ChestType.Empty, -1);

    /// <summary>
    /// Writes the free chest and the storage slots, in the order given, as the "chests" save.
    /// </summary>
    protected static void SaveChests(string free, params string[] slots) =>
        Data.SetString("chests", "{\"chest_free\":" + free + ",\"chest_storage\":[" + string.Join(",", slots) + "]}");

    /// <summary>The saved chests (free chest at -1).</summary>
    protected static JSONNode Slot(int index)
    {
        // Reads the save from PlayerPrefs directly, not through GameData.
        JSONNode chests = JSON.Parse(PlayerPrefs.GetString("chests"));
        return index < 0 ? chests["chest_free"] : chests["chest_storage"][index];
    }

    /// <summary>
    /// The chest_type of storage slots 0 to 3, as strings; the free chest is not included.
    /// </summary>
    protected static string[] Slots() => Enumerable.Range(0, 4).Select(i => (string)Slot(i)["chest_type"]).ToArray();
}
