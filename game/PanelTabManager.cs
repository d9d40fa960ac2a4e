/*
 * Manages the clothes panel tabs. Start finds each tab child of DecoratePanel, wires its clicks
 * and shows a red dot when saved red-dot entries mention its category. Focusing a tab moves it
 * across a separator sibling and swaps its backgrounds. It then sends the tab's bare name to
 * ClothesGridManager_ShowItems on the same GameObject. While the saved or focused chicken is not a
 * normal one, clicks are redirected to the suit tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

public class PanelTabManager : MonoBehaviour {

	GameData gameData;

	GameObject[] redDots = null;

	GameObject Seperator;
	GameObject decoratePanel;
    GameObject tabItemSuit;//TabSuit项

	int DefaultFocusIndex;

	List<GameObject> Tabs = new List<GameObject>();

    const int TAB_HAT_ID = 0;
    const int TAB_GLASSES_ID = 1;
    const int TAB_TSHIRT_ID = 2;
    const int TAB_SUIT_ID = 3;

    /// <summary>
    /// When false, Onclick treats every click as a click on the suit tab.
    /// </summary>
    bool canClickOtherTab = true;

    void Awake(){
		decoratePanel = GameObject.Find("DecoratePanel");
		tabItemSuit = GameObject.Find(Constant.TAB_SUIT_NAME);

		gameData = GameData.GetInstance ();
	}
	// Use this for initialization
	void Start () {
        ClothesConfigManager.Load();
        Transform panelTransform = decoratePanel.transform;
        int childCount = panelTransform.childCount;
        // Indexed by tab id, as HideTabRedDot reads them.
        redDots = new GameObject[childCount];
        for (int i = 0; i < childCount; i++) {
            GameObject child = panelTransform.GetChild(i).gameObject;
            if(child.name.StartsWith (Constant.TAB_NAME)) {
                SceneUtil.AttachNguiButton (child, Onclick, true);
                Tabs.Add(child);

                SetTabRedDot(child.name, child.transform.GetChild(0), GetTabId(child.name));
			}
			else if(child.tag == Constant.TAB_SEPARATOR_NAME)
            {
                Seperator = child;
            }
        }

        string chickenName = gameData.GetString("chicken", "normal");
        // A non-normal saved chicken makes the suit tab the default and locks the other tabs.
        // Otherwise DefaultFocusIndex stays 0, the first tab found.
        if (!IsNormalChicken(chickenName)) {
            DefaultFocusIndex = Tabs.IndexOf(tabItemSuit);
            canClickOtherTab = false;
            OnChickenFocused_From_ChickenGallery(chickenName);
        }

        // If the suit tab was not found, IndexOf gives -1 and SetTabFocus changes nothing.
        SetTabFocus (DefaultFocusIndex);
    }
	/// <summary>
	/// Sets the focus.
	/// if toFocus, put focus item to seperator left.
	/// </summary>
	/// <param name="tab">Tab.</param>
	/// <param name="toFocus">if set to <c>true</c> [to focus].</param>
	void SetFocus(GameObject tab, bool toFocus)
    {
        int seperatorIndex = Seperator.transform.GetSiblingIndex();
        int tabIndex = tab.transform.GetSiblingIndex();
		// A tab after the separator is focused; nothing changes when it is already on the
		// requested side.
		bool tabAfterSeperator = tabIndex > seperatorIndex;
		if (tabAfterSeperator == toFocus) {
			return;
		}

        // A tab before the separator moved to the separator's index lands just after it; a tab
        // after it moved to seperatorIndex - 1 lands before it.
        int newIndex = toFocus ? seperatorIndex : seperatorIndex - 1;
		tab.transform.SetSiblingIndex (newIndex);
		GameObject normalbg = tab.transform.GetChild (0).gameObject;
		GameObject focusbg = tab.transform.GetChild (1).gameObject;

        // Runs on both focus and unfocus, but hides the dot only when no saved entry for this tab
        // remains.
        HideTabRedDot(tab.name, normalbg.transform.GetChild(0), GetTabId(tab.name));

        normalbg.SetActive (!toFocus);
		focusbg.SetActive (toFocus);

        if (toFocus) {
            SetGriditem(tab.name);
        }
    }

	/// <summary>
	/// Focuses the tab at index and unfocuses all the others; an out-of-range index is ignored.
	/// </summary>
	void SetTabFocus(int index)
    {
		if (index < 0 || index >= Tabs.Count)
        {
            return;
		}
        for (int i = 0; i < Tabs.Count; i++)
        {
			SetFocus(Tabs[i], i == index);
        }
    }

    public void OnChickenFocused_From_ChickenGallery(string chickenName)
    {
        if (!IsNormalChicken(chickenName))
        {
            Onclick(tabItemSuit);
            canClickOtherTab = false;
        } else {
            canClickOtherTab = true;
        }
    }

    void Onclick(GameObject go)
    {
        if (!canClickOtherTab) {
            go = tabItemSuit;
        }
        // Every tab is visited, so the previously focused one moves back behind the separator.
        foreach (GameObject tab in Tabs)
        {
            SetFocus(tab, tab == go);
        }
    }

    bool IsNormalChicken(string chickenName) {
        return chickenName.Contains(Constant.NORMAL_KEY);
    }

	void SetGriditem(string tabName) {
		// Strips the TAB_NAME prefix; the rest must match a case label in
		// ClothesGridManager_ShowItems.
		string item = tabName.Substring (Constant.TAB_NAME.Length);
		SendMessage("ClothesGridManager_ShowItems", item);
	}

    private int GetTabId(string tabName) {
		int id = -1;
		switch (tabName) {
		case Constant.TAB_HAT_NAME:
			id = TAB_HAT_ID;
			break;
		case Constant.TAB_GLASSES_NAME:
			id = TAB_GLASSES_ID;
			break;
		case Constant.TAB_TSHIRT_NAME:
			id = TAB_TSHIRT_ID;
			break;
		case Constant.TAB_SUIT_NAME:
			id = TAB_SUIT_ID;
			break;
		default:
			break;
		}
		return id;
	}

	/// <summary>
	/// Matches the lowercased tab suffix against saved red-dot names and creates at most one dot
	/// per tab id.
	/// </summary>
	private void SetTabRedDot(string tabName, Transform parentTr, int index) {
		string item = tabName.Substring (Constant.TAB_NAME.Length).ToLower ();
		JSONArray redDotArr = gameData.GetArray (Constant.SUIT_SET_RED_DOT_KEY);
		for (int i = 0; i < redDotArr.Count; i++) {
			string name = redDotArr[i];
            if (name.Contains(item) && redDots[index] == null) {
                GameObject redDot = RedDotManager.SetLittleRedDot(parentTr, -12, 0, 0f, 0f, 1f, 1f, 0f, 1f);
                redDots[index] = redDot;
            }
		}
	}

	/// <summary>
	/// Only deactivates the existing dot, so SetTabRedDot will not create another for this id.
	/// </summary>
	private void HideTabRedDot(string tabName, Transform parentTr, int index) {
		string item = tabName.Substring (Constant.TAB_NAME.Length).ToLower ();
		JSONArray redDotArr = gameData.GetArray (Constant.SUIT_SET_RED_DOT_KEY);
		bool hasItem = false;
		for (int i = 0; i < redDotArr.Count; i++) {
			string name = redDotArr[i];
			if (name.Contains(item)) {
				hasItem = true;
			}
		}
		if (!hasItem && redDots[index] != null) {
            redDots[index].SetActive(false);
        }
	}
}
