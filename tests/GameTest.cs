using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh player (engine stand-in, host stand-in, store) over the shipped Assets/Resources
/// and an empty save folder, the game's static state back to its start, and the console captured so that an
/// exception printed by a script fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly TextWriter sConsole = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
        EngineHost.SaveFolder = Directory.CreateTempSubdirectory("game-test").FullName;
        Billing.Store.Reset();
        ResetStatics();
        PutMusicPrefab();
        Console.SetOut(Log);
    }

    /// <summary>The "Music Sfx/BGM" prefab that every scene's Awake instantiates when no BGM object exists.</summary>
    static void PutMusicPrefab()
    {
        GameObject bgm = new GameObject("BGM");
        EngineHost.PutResource("Music Sfx/BGM", bgm);
        bgm.tag = "BGM";
        bgm.AddComponent<AudioSource>();
        bgm.AddComponent<BackgroundMusic>();
    }

    public virtual void Dispose()
    {
        Console.SetOut(sConsole);
        Directory.Delete(EngineHost.SaveFolder, true);
        string log = Log.ToString();
        Assert.False(log.Contains("Exception: "), log);
    }

    static void ResetStatics()
    {
        // One seed, so that a generated course is the same on every run.
        Set(typeof(UnityEngine.Random), "sRandom", new System.Random(1));
        Set(typeof(GameData), "sInstance", null);
        Set(typeof(BackgroundMusic), "sInstance", null);
        Set(typeof(RewardVideo), "sInstance", null);
        Set(typeof(PurchaseManager), "sInstance", null);
        Set(typeof(LifeCountDownTask), "mInstance", null);
        Set(typeof(TimeUtil), "sServiceTimestamp", 0L);
        Set(typeof(SceneUtil), "sceneData", null);
        Set(typeof(SceneUtil), "fromSceneName", null);
        Set(typeof(Home), "sFirstEnter", true);
        Set(typeof(Home), "sFirstExit", true);
        Set(typeof(LevelMap), "sPrepareToshowUpgradeTip", 0);
        Set(typeof(Role), "sStartDisplayingChicken", null);
        Set(typeof(GameLevelManagerNew), "sLoad", false);
        Set(typeof(ClothesConfigManager), "sLoad", false);
        ClothesConfigManager.suitBeans.Clear();
        ClothesConfigManager.suitNames.Clear();
        ClothesConfigManager.normalClothesNames.Clear();
        LevelConfigManager.sPlayingLevelIndex = 0;
        Utils.isSfxEnabled = false;
        Utils.isBgMusicEnabled = false;
        Set(typeof(Utils), "sAudioSource", null);
        ((Dictionary<string, AudioClip>)Get(typeof(Utils), "sAudioClips")).Clear();
        ((Dictionary<string, UnityEngine.Object>)Get(typeof(ResourceManager), "sLoadedResources")).Clear();
    }

    static FieldInfo Field(Type type, string name)
    {
        return type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
    }

    static object Get(Type type, string name)
    {
        return Field(type, name).GetValue(null);
    }

    static void Set(Type type, string name, object value)
    {
        Field(type, name).SetValue(null, value);
    }

    /// <summary>A scene object built inactive, so that inspector fields can be set before Awake.</summary>
    protected static GameObject Inactive(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>An active child object, as a scene holds it under its parent.</summary>
    protected static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>What the host sends through UnitySendMessage, in the envelope Message.Obtain parses.</summary>
    protected static string HostMessage(int what, int arg1 = 0, int arg2 = 0, string extra = null)
    {
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json["what"].AsInt = what;
        json["arg1"].AsInt = arg1;
        json["arg2"].AsInt = arg2;
        if (extra != null)
            json["extra"] = extra;
        return json.ToString();
    }

    protected static List<AndroidHost.HostMessage> Sent(int what)
    {
        return AndroidHost.Messages.FindAll(m => m.what == what);
    }

    protected static string ActiveScene
    {
        get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Step();
    }
}
