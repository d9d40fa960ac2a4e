using UnityEngine;

/// <summary>The menu scene parts that the framework's callers find: "Main" with its dialog manager, and the status bar.</summary>
public abstract class FrameworkTest : GameTest
{
    /// <summary>An inactive "Main" with a DialogManagerNew: add the scene's scripts, then SetActive(true).</summary>
    protected static GameObject NewMain()
    {
        GameObject main = Inactive("Main");
        main.AddComponent<DialogManagerNew>().m_DialogCanvas = Child(main, "Canvas");
        return main;
    }

    /// <summary>The status bar by the name under which statusBar.cs attaches its currency buttons; needs an active "Main".</summary>
    protected static StatusBar StatusBar()
    {
        GameObject go = Inactive("StatusBar");
        StatusBar bar = go.AddComponent<StatusBar>();
        bar.m_AddLife = Child(go, "AddLife");
        bar.m_AddGem = Child(go, "AddGem");
        bar.m_AddCoin = Child(go, "AddCoin");
        go.SetActive(true);
        return bar;
    }
}
