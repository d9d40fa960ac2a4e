/*
 * Switches the shop between its tabs. Awake records each child of tabsObject as a tab, together
 * with that tab's Focus and UnFocus children, and picks the starting tab. A non-empty string in
 * SceneUtil.sceneData overrides the starting tab. Start loads the shop config and then focuses
 * that tab, which also passes the tab's name to ShopPanel_SetPanel on this object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TypogenicText.Effects;

public class ShopTab : MonoBehaviour
{
    public GameObject tabsObject;

    /// <summary>
    /// Filled in the same order as Tabs, so entry i belongs to tab i only when every tab has
    /// exactly one Focus child and one UnFocus child.
    /// </summary>
    private List<GameObject> FocusItem = new List<GameObject>();
    private List<GameObject> UnFocusItem = new List<GameObject>();
    private List<GameObject> Tabs = new List<GameObject>();

    private string startTab = "TabCoin";

    void Awake()
    {
        Transform tabsRoot = tabsObject.transform;
        for (int i = 0; i < tabsRoot.childCount; i++)
        {
            Transform tab = tabsRoot.GetChild (i);
            Tabs.Add (tab.gameObject);
            for (int j = 0; j < tab.childCount; j++)
            {
                Transform child = tab.GetChild (j);
                if (string.Equals (child.name, "Focus")) 
                {
                    FocusItem.Add (child.gameObject);
                }
                else if (string.Equals (child.name, "UnFocus")) 
                {
                    UnFocusItem.Add (child.gameObject);
                }
            }
        }

        if (SceneUtil.sceneData != null && SceneUtil.sceneData is string)
        {
            var tab = SceneUtil.sceneData as string;
            if (tab != string.Empty) 
            {
                startTab = tab;
            }
        }
    }

    void Start() 
    {
        ShopConfigmanager.Load ();

        SetTabFocus (startTab);
    }
    
    void Update()
    {
        
    }

    void SetTabFocus(string name)
    {
        // SendMessage reaches every component on this GameObject that has a method with this name.
        SendMessage ("ShopPanel_SetPanel", name);
        for (int i = 0; i < FocusItem.Count; i++) 
        {
            if (name == Tabs[i].name) 
            {
                FocusItem [i].SetActive (true);
                UnFocusItem [i].SetActive (false);
            } else 
            {
                FocusItem [i].SetActive (false);
                UnFocusItem [i].SetActive (true);
            }
        }
    }
}
