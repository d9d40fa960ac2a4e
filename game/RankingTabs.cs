/*
 * Manages the ranking tabs. Awake collects each child of tabsObject and that tab's "Focus" and
 * "UnFocus" children. SetTabFocus shows the focus look on the matching tab and asks
 * rankingsManager for that tab's data.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingTabs : MonoBehaviour {
    public GameObject tabsObject;

    public RankingsManager rankingsManager;
    private List<GameObject> FocusItem = new List<GameObject>();
    private List<GameObject> UnFocusItem = new List<GameObject>();
    private List<GameObject> Tabs = new List<GameObject>();

    private void Awake()
    {
        Debug.Log("RankTabs:Awake");

        Transform tabsTran = tabsObject.transform;
        for (int i=0;i<tabsTran.childCount;++i)
        {
            Transform curTab = tabsTran.GetChild(i);
            Tabs.Add(curTab.gameObject);
            for(int j = 0; j < curTab.childCount; ++j)
            {
                Transform child = curTab.GetChild(j);
                // FocusItem[i] and UnFocusItem[i] are paired with Tabs[i], so each tab needs
                // exactly one Focus and one UnFocus child.
                if(string.Equals(child.name,"Focus"))
                {
                    FocusItem.Add(child.gameObject);
                }else if (string.Equals(child.name,"UnFocus"))
                {
                    UnFocusItem.Add(child.gameObject);
                }
            }
        }
    }

    void Start ()
    {
        // TabSTORY is selected and its data requested on start.
        SetTabFocus("TabSTORY");
    }
	
	void Update ()
    {
        
    }

    void SetTabFocus(string name)
    {

        for(int i=0;i<FocusItem.Count;++i)
        {
            if(name == Tabs[i].name)
            {
                FocusItem[i].SetActive(true);
                UnFocusItem[i].SetActive(false);
            }else
            {
                FocusItem[i].SetActive(false);
                UnFocusItem[i].SetActive(true);
            }
        }

        // The "Tab" prefix is stripped, so "TabSTORY" requests "STORY".
        rankingsManager.RequestUpdateData(name.Replace("Tab", string.Empty));
    }
}
