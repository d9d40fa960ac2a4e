/*
 * Builds and drives the clothes selection grids for four categories: hat, glasses, tshirt and
 * suit. Awake finds the scene objects, loads the configs and builds per-category name lists from
 * config and saved unlock data. Each grid is filled the first time ClothesGridManager_ShowItems
 * opens its tab. grids and gridItemNames are parallel lists that SelectItem reads together. Suit
 * items sit in one container per suit under suitGrids, and ShowSuitGrid shows the matching ones.
 * Clicks go through OnClick to the focus logic and to m_ClothesManager, and focusing an item
 * clears its saved red-dot entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

public class ClothesGridManager : MonoBehaviour {
    #region 成员变量

    private GameData gameData;

    public ChickenClothesManager m_ClothesManager;

    public const string CLOTHES_SUIT_DIR = "UIRes/Clothes/Suit/";
    public const string CLOTHES_HAT_DIR = "UIRes/Clothes/Hat/";
    public const string CLOTHES_GLASSES_DIR = "UIRes/Clothes/Glasses/";
    public const string CLOTHES_TSHIRT_DIR = "UIRes/Clothes/Tshirt/";

    public const string GRID_ITEM_PATH = "UIRes/Clothes/GridItem";

    public const string GLASSES_PREFAB_PATH = "NormalClothes/";

    /// <summary>
    /// Child index last focused by SetFocus, within whichever grid it was given.
    /// </summary>
    private int FocusIndex;
    /// <summary>
    /// Backgrounds that SetFocus swaps onto item Images; loaded in initObject.
    /// </summary>
    private Sprite FocusBg;
    private Sprite UnFocusBg;

    private GameObject hatGrid;
    private GameObject glassesGrid;
    private GameObject tshirtGrid;
    private GameObject suitGrids;

    private GameObject chickenContainer;

    private ScrollRect scrollRect;

    private const string TAB_SUIT_NAME = "TabSuit";

    private ChickenGallery chickenGallery;

    /// <summary>
    /// Item names per category, built in initClothesData. The hat, glasses and tshirt lists start
    /// with their normal entry; suitNames does not.
    /// </summary>
    private List<string> hatNames;
    private List<string> glassesNames;
    private List<string> tshirtNames;
    private List<string> suitNames;

	/// <summary>
	/// Instantiated items per category (for suits, the containers). An empty list means the tab is
	/// not built yet, which is how each grid gets built only once.
	/// </summary>
	List<GameObject> hatItems = new List<GameObject> ();
	List<GameObject> glassesItems = new List<GameObject> ();
	List<GameObject> tshirtItems = new List<GameObject> ();
	List<GameObject> suitItems = new List<GameObject> ();

    /// <summary>
    /// Set by OnChickenFocused_From_ChickenGallery and passed to SetSuit on suit clicks.
    /// </summary>
    private string currentChickenName = "normal";

    private List<GameObject> grids = new List<GameObject>();

    /// <summary>
    /// Parallel to grids: gridItemNames[i] holds the item names of grids[i], in the order initClothesData
    /// adds them (hat, glasses, tshirt, suit).
    /// </summary>
    private List<List<string>> gridItemNames = new List<List<string>>();

    #endregion

    #region Unity回调

    /// <summary>
    /// initObject must run first because initClothesData uses gameData and the grid objects it
    /// sets. ChickenConfigManager.Load must finish before initClothesData reads chickenNames.
    /// </summary>
    void Awake() {
        initObject();

		ChickenConfigManager.Load ();
		ChickenClothesConfigManager.Load ();
        initClothesData();
    }
		
	// Use this for initialization
	void Start () {
        ClothesConfigManager.GetNotUnlockClothesNames();
	}

    // Update is called once per frame
    void Update() {

    }

    #endregion

    #region 内部函数

    /// <summary>
    /// GameObject.Find only returns active objects, so these must be active when Awake runs. A
    /// missing ScrollRect object makes the GetComponent call throw.
    /// </summary>
    private void initObject() {
		FocusBg = ResourceManager.LoadSprite ("UIRes/Clothes/grid_choose_bg", false);
		UnFocusBg = ResourceManager.LoadSprite ("UIRes/Clothes/grid_normal_bg", false);

        hatGrid = GameObject.Find("HatGrid");
        glassesGrid = GameObject.Find("GlassesGrid");
		tshirtGrid = GameObject.Find ("TshirtGrid");
        suitGrids = GameObject.Find("SuitGrids");

        chickenContainer = GameObject.Find("ChickenContainer");

		scrollRect = GameObject.Find ("ScrollRect").GetComponent<ScrollRect>();

        chickenGallery = gameObject.GetComponent<ChickenGallery>();

        gameData = GameData.GetInstance ();
    }
    /// <summary>
    /// Gives the child at index the focus background and removes its red point, and gives every
    /// other child the normal background. It returns early only when both sprites failed to load,
    /// and every child needs an Image. An index past the last child focuses nothing.
    /// </summary>
    private void SetFocus(GameObject go, int index) {
        if (FocusBg == null && UnFocusBg == null) {
            return;
        }

        int count = go.transform.childCount;
        for (int i = 0; i < count; i++) {
            Transform child = go.transform.GetChild(i);
			Image img = child.GetComponent<Image> ();
            if (index == i) {
                img.sprite = FocusBg;
                HideItemRedPoint(child);
			} else {
                img.sprite = UnFocusBg;
            }
        }
        FocusIndex = index;
    }

  
	/// <summary>
	/// Chooses the category by name prefix. Each branch first moves the focus and then applies the
	/// item through m_ClothesManager; suits also need the current chicken.
	/// </summary>
	public void OnClick(GameObject go) {
		if (go.name.StartsWith("suit")) {
			SelectItem (go.name);
				m_ClothesManager.SetSuit (go, currentChickenName);
		} else if (go.name.StartsWith("hat")) {
			SelectItem (go.name);
			m_ClothesManager.SetHat(go);
		} else if (go.name.StartsWith("glasses")) {
			SelectItem (go.name);
			m_ClothesManager.SetGlasses(go);
        } else if (go.name.StartsWith("tshirt")) {
            SelectItem(go.name);
            m_ClothesManager.SetTshirt(go);
        }
    }
   
	/// <summary>
	/// 显示指定的GridItem
	/// </summary>
	/// <param name="tabName">Tab name.</param>
	public void ClothesGridManager_ShowItems(string tabName) {
        // Runs on every call, including repeat opens of the same tab.
        m_ClothesManager.initNormalChicken();
        ShowGrid(tabName);

        // Case labels are the tab names without the tab prefix, as PanelTabManager.SetGriditem
        // passes them. Only the first open of hat, glasses or tshirt builds the grid and focuses
        // the saved item; later opens only show it.
        switch (tabName) {
        case "Hat":
            if (hatItems.Count == 0) {
                initGrid(hatItems, tabName, hatNames, CLOTHES_HAT_DIR, hatGrid, null);
                string defaultHatName = GetDefaultClothesName("hat");
                SelectItem(defaultHatName);
            }
            break;
        case "Glasses":
            if (glassesItems.Count == 0) {
                initGrid(glassesItems, tabName, glassesNames, CLOTHES_GLASSES_DIR, glassesGrid, null);
                string defaultGlassesName = GetDefaultClothesName("glasses");
                SelectItem(defaultGlassesName);
            }
            break;
        case "Tshirt":
            if (tshirtItems.Count == 0) {
                initGrid(tshirtItems, tabName, tshirtNames, CLOTHES_TSHIRT_DIR, tshirtGrid, null);
                string defaultTshirtName = GetDefaultClothesName("tshirt");
                SelectItem(defaultTshirtName);
            }
            break;
        case "Suit":
            // Unlike the other tabs, no item is focused here.
            initSuitItem();
            break;
        default:
            break;
        }
    }

    private void initSuitItem() {
        // Passing the SuitGrid prefab sends initGrid down its container branch.
        if (suitItems.Count == 0) {
            Object suitGridPrefab = ResourceManager.LoadResource("UIRes/Clothes/Suit/SuitGrid", false, 0);
            initGrid(suitItems, TAB_SUIT_NAME, suitNames, CLOTHES_SUIT_DIR, suitGrids, suitGridPrefab);
        }
    }
    
    /// <summary>
    /// Returns the saved name for the category, with NORMAL_KEY as the fallback. An empty saved
    /// string becomes key + "_" + NORMAL_KEY; for example, "hat" gives "hat_" followed by the
    /// normal key.
    /// </summary>
    private string GetDefaultClothesName(string key) {
        string name = gameData.GetString(key, Constant.NORMAL_KEY);
        return name == string.Empty ? key + "_" + Constant.NORMAL_KEY : name;
    }

	/// <summary>
	/// 初始化各个TAB对应的grid
	/// </summary>
	/// <param name="items">GridItems</param>
	/// <param name="tabName">TAB name</param>
	/// <param name="pictureNames">config中对应每个GridItem的名字(与png一致)</param>
	/// <param name="picturePath">图片resources路径</param>
	private void initGrid(List<GameObject> items, string tabName,List<string> pictureNames, string picturePath, GameObject gridParent, Object suitGridPrefab) {
        // For the suit tab, pictureNames is suitNames itself, so each suit is matched against
        // every other suit name.
        int count = pictureNames.Count;
        for (int i = 0; i < count; i++) {
            // When suitGridPrefab is set (suit tab) each name gets a container holding one item per
            // matching suit; otherwise each name becomes a single item.
            Object itemPrefab = Resources.Load(GRID_ITEM_PATH);
            GameObject grid = gridParent;
            if (suitGridPrefab != null) {
                List<string> iconPaths = new List<string>();

                // Collects every suit name containing the current one. For example, with suit
                // names "suit_a" and "suit_ab", container "suit_a" gets both and container
                // "suit_ab" gets only itself.
                for (int j = 0; j < suitNames.Count; j++) {
                    string iconPath = picturePath + suitNames[j];
                    if (suitNames[j].Contains(pictureNames[i]) && !suitNames[j].Contains(Constant.NORMAL_KEY)) {
                        iconPaths.Add(iconPath);
                    }
                }

                // Save data is re-read for each pictureNames entry.
                JSONArray jsonArr= gameData.GetArray(Constant.SUIT_UNLOCK_KEY);
                List<string> suitUnlockNames = new List<string>();
                for (int j = 0; j < jsonArr.Count; j++) {
                    string name = jsonArr[j];
                    suitUnlockNames.Add(name);
                }

                // Unlocked suits from save data are appended after the configured ones, unless
                // already listed.
                for (int j = 0; j < suitUnlockNames.Count; j++) {
                    string iconPath = picturePath + suitUnlockNames[j];
                    // The check against the full path keeps a suit already gathered from config
                    // from being added twice.
                    if (suitUnlockNames[j].Contains(pictureNames[i]) && !suitUnlockNames[j].Contains(Constant.NORMAL_KEY) && !iconPaths.Contains(iconPath)) {
                        iconPaths.Add(iconPath);
                    }
                }
                // The container is named after the suit, so ShowSuitGrid can match it by substring
                // against an item name.
                GameObject suitGrid = Object.Instantiate(suitGridPrefab, gridParent.transform) as GameObject;
                suitGrid.name = pictureNames [i];
                grid = suitGrid;
                for (int j = 0; j < iconPaths.Count; j++) {
                    if (!iconPaths[j].Contains(Constant.NORMAL_KEY)) {
                        GameObject gridSuitItem= Object.Instantiate(itemPrefab, grid.transform) as GameObject;
                        // Keeps only the text after the last SLASH. With no SLASH, LastIndexOf
                        // returns -1 and nothing is removed. The bare name is what OnClick's
                        // prefix test and SelectItem's name comparison see.
                        gridSuitItem.name = iconPaths[j].Remove(0, iconPaths[j].LastIndexOf(Constant.SLASH) + 1);
                        ClothesGridItem item = gridSuitItem.transform.GetComponent<ClothesGridItem>();
                        // SendMessage calls SetIcon by name on the item's components.
                        item.SendMessage("SetIcon", iconPaths[j]);
                        SetRedPoint(item.transform);
                    }
                }

                items.Add(suitGrid);
            } else {
                GameObject itemObject = Object.Instantiate(itemPrefab, grid.transform) as GameObject;
                itemObject.name = pictureNames [i];
                ClothesGridItem item = itemObject.transform.GetComponent<ClothesGridItem>();
                // Normal entries get no icon and no red point.
                if (!pictureNames [i].Contains("normal")) {
                    item.SendMessage("SetIcon", picturePath + pictureNames [i]);
                    SetRedPoint(item.transform);
                }
                items.Add(itemObject);
            }
        }

        // Buttons are attached after every build, so newly created items become clickable.
        SceneUtil.AttachNguiButtonsByTag(OnClick);
    }

    /// <summary>
    /// Shows the suit containers matching the focused chicken and focuses the suit that chicken
    /// wears. itemName gets PREFIX_SUIT so ShowSuitGrid can match container names. It is then cut
    /// to the text after its last UNDERSCORE to match chicken objects by name. The worn suit comes
    /// from child 1 of the matching chicken, and its position in the container becomes the focus,
    /// which stays 0 if nothing matches.
    /// </summary>
    public void OnChickenFocused_From_ChickenGallery(string itemName) {
        currentChickenName = itemName;
        itemName = ClothesConfigManager.PREFIX_SUIT + itemName;
        GameObject go = null;
        int index = 0;
        go = ShowSuitGrid(go, itemName);

		for (int i = 0; i < chickenContainer.transform.childCount; i++) {
			Transform chickenTrans = chickenContainer.transform.GetChild (i);

            if (itemName.Contains(Constant.UNDERSCORE)) {
                itemName = itemName.Remove(0, itemName.LastIndexOf(Constant.UNDERSCORE) + 1);
            }
			// A normal chicken skips the lookup, so the first suit item keeps the focus.
			if (chickenTrans.name.Contains(itemName) && !itemName.Equals(Constant.NORMAL_KEY)) {
				string suitName = ChickenClothesManager.GetChickenSuitName (chickenTrans.GetChild (1));

                for (int j = 0; j < go.transform.childCount; j++) {
                    if (go.transform.GetChild(j).name.Equals(suitName)) {
                        index = j;
                    }
                }
			}
		}

        SetFocus (go, index);
    }

    /// <summary>
    /// Focuses itemName in each active grid. For suits, the matching container is shown and its
    /// child with exactly that name is focused. For other categories, the position in gridItemNames
    /// is used as the child index, which relies on initGrid creating the children in list order. An
    /// unknown name falls back to 0.
    /// </summary>
    private void SelectItem(string itemName) {
        GameObject go = null;
        int index = 0;
        for (int i = 0; i < grids.Count; i++) {
            if(grids[i].activeSelf) {
                // The suit root is named "SuitGrids", so this substring test picks it out.
                if (grids[i].name.Contains("Suit")) {
                    go = ShowSuitGrid(go, itemName);
                    for (int j = 0; j < go.transform.childCount; j++) {
                        if (go.transform.GetChild(j).name.Equals(itemName)) {
                            index = j;
                        }
                    }
                } else {
                    go = grids[i];
                    index = gridItemNames[i].IndexOf(itemName);
                    index = index == -1 ? 0 : index;
                }

                SetFocus(go, index);
            }
        }
    }

    /// <summary>
    /// Builds the suit containers if needed and shows every container whose name is contained in
    /// itemName, hiding the rest. It returns the last match, or container 0 when none matches. For
    /// example, "suit_ab" shows both "suit_a" and "suit_ab" and returns whichever comes later. The
    /// go argument only seeds the result.
    /// </summary>
    private GameObject ShowSuitGrid(GameObject go, string itemName) {
        initSuitItem();
        for (int i = 0; i < suitGrids.transform.childCount; i++) {
            Transform child = suitGrids.transform.GetChild(i);
            if (itemName.Contains(child.name)) {
                child.gameObject.SetActive(true);
                go = child.gameObject;
            } else {
                child.gameObject.SetActive(false);
            }
        }

        if (go == null) {
            go = suitGrids.transform.GetChild(0).gameObject;
        }

        return go;
    }

    /// <summary>
    /// Shows each grid whose name contains tabName, hides the rest, and points the scroll view at
    /// the shown one; "Suit" matches "SuitGrids".
    /// </summary>
    private void ShowGrid(string tabName) {
        for (int i = 0; i < grids.Count; i++) {
            string name = grids[i].name;
            if (name.Contains(tabName)) {
                grids[i].SetActive(true);
                scrollRect.content = grids[i].GetComponent<RectTransform>();
            } else {
                grids[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds the name lists and the parallel grids and gridItemNames lists from config and saved
    /// unlock data.
    /// </summary>
    private void initClothesData() {
			
        string[] names = ChickenConfigManager.chickenNames;
		JSONArray jsonArr= gameData.GetArray(Constant.SUIT_UNLOCK_KEY);
		string[] unlockedNames = new string[jsonArr.Count];
		for(int m=0; m<jsonArr.Count; m++){
			unlockedNames[m]=jsonArr[m];
		}
        // Entry 0 of chickenNames is left out, so suitsName has one fewer slot; names containing
        // the normal key leave a null slot at i-1, which suitNames leaves out.
        string[] suitsName = new string[names.Length-1];
        // Example: names {n0, "a", "x_normal", "b"}, when only "x_normal" contains NORMAL_KEY,
        // give suitsName {PREFIX+"a", null, PREFIX+"b"}, and suitNames keeps the two non-null
        // entries.
        for (int i = 1; i < names.Length; i++) {
            if (names[i].Contains(Constant.NORMAL_KEY)) {
                continue;
            }
            suitsName[i - 1] = ClothesConfigManager.PREFIX_SUIT + names[i];
        }

        hatNames = new List<string>();
        glassesNames = new List<string>();
		tshirtNames = new List<string> ();
        suitNames = new List<string>(suitsName.Where(n => n != null));

        // The normal entry goes first, so it is index 0 in the list and child 0 in the grid.
        hatNames.Add(Constant.HAT_NORMAL);
        glassesNames.Add(Constant.GLASSES_NORMAL);
		tshirtNames.Add (Constant.TSHIRT_NORMAL);

        // Checks run in the order hat, glasses, tshirt, so a name containing more than one of
        // these goes to the first. Other names are not added here; initGrid reads unlocked suits
        // from save data itself.
        for (int i = 0; i < unlockedNames.Length; i++) {
            if (unlockedNames[i].Contains("hat")) {
                hatNames.Add(unlockedNames[i]);
            } else if (unlockedNames[i].Contains("glasses")) {
                glassesNames.Add(unlockedNames[i]);
			}else if(unlockedNames[i].Contains("tshirt")){
				tshirtNames.Add(unlockedNames[i]);
			}
        }

        // Order must match gridItemNames so grids[i] and gridItemNames[i] refer to the same category.
        grids.Add(hatGrid);
        gridItemNames.Add(hatNames);
        grids.Add(glassesGrid);
        gridItemNames.Add(glassesNames);
		grids.Add (tshirtGrid);
		gridItemNames.Add (tshirtNames);
        grids.Add(suitGrids);
        gridItemNames.Add(suitNames);
    }

    /// <summary>
    /// Adds a red point for each saved red-dot entry that contains the item's name.
    /// </summary>
    private void SetRedPoint(Transform parentTransform) {
        JSONArray redDotArr = gameData.GetArray(Constant.SUIT_SET_RED_DOT_KEY);
        for (int i = 0; i < redDotArr.Count; i++) {
            string name = redDotArr[i];
            if (name.Contains(parentTransform.name)) {
                RedDotManager.SetLittleRedPoint(parentTransform, -6, -6, 1f, 1f, 1f, 1f, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Acts only when a RedPoint child exists. It destroys the child and removes every saved entry
    /// containing the item's name, saving after each removal. The loop runs backwards so removals
    /// do not shift entries not yet visited.
    /// </summary>
    private void HideItemRedPoint(Transform parentTransform) {
        Transform redPointTransform = parentTransform.Find("RedPoint");

        if (redPointTransform != null) {
            Destroy(redPointTransform.gameObject);

            JSONArray redDotArr = gameData.GetArray(Constant.SUIT_SET_RED_DOT_KEY);
            for (int i = redDotArr.Count - 1; i >= 0; i--) {
                string name = redDotArr[i];
                if (name.Contains(parentTransform.name)) {
                    redDotArr.Remove(i);
                    gameData.SaveJson(Constant.SUIT_SET_RED_DOT_KEY);
                }
            }

        }
    }


    #endregion
}
