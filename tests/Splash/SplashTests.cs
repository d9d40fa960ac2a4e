/*
 * Runs Splash on a bare Main object and checks what it leaves behind: the 4300 messages, the saved
 * first run time, the switch to Home, one value from each sheet, and the removal of repeated saved
 * suits. The constructor first clears each config manager's loaded flag so that every run parses
 * its sheets again.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
    // Sheets are loaded once per process: unloaded here so that each Splash run parses them itself.
    public SplashTests()
    {
        Unload(typeof(LevelConfigManager), "sLoaded");
        Unload(typeof(ChickenConfigManager), "sLoad");
        Unload(typeof(ChickenClothesConfigManager), "sLoad");
        Unload(typeof(PlatformPatternManager), "sLoaded");
    }

    static void Unload(System.Type type, string flag)
    {
        // Sets a private static flag to false by reflection.
        type.GetField(flag, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    static void RunSplash()
    {
        new GameObject("Main").AddComponent<Splash>();
        EngineHost.Run(10);
    }

    [Fact]
    public void StartPreloadsAndAsksForHome()
    {
        RunSplash();

        Assert.True(EngineHost.QuitRequested);
        // Four 4300 messages are sent, with arg1 values in this order.
        Assert.Equal(new[] { 3562, 4540, 4726, 4724 }, Sent(4300).ConvertAll(m => m.arg1));
        Assert.True(GameData.GetInstance().HasKey("first_run_time"));
        Assert.Equal("Home", ActiveScene);
        // One value from each sheet Splash loads.
        Assert.Equal(10, LevelConfigManager.GetIslandConfigs()[1].unlock_star);
        Assert.Equal(6, LevelConfigManager.GetIslandConfigs()[1].firstLevelId);
        Assert.Equal(6f, ChickenConfigManager.GetAttribute("ninja", ChickenConfigManager.KEY_ROCKET_TIME));
        Assert.Equal(2, ChickenClothesConfigManager.GetChickenSuitSkins("ninja"));
        Assert.Equal(4, PlatformPatternManager.GenerateRandomDangerPlatform(0, out _).Count);
        Assert.Equal("swordsman", PlatformPatternManager.GetLevelDifficulty(9).upgradeTipChicken);
    }

    [Fact]
    public void SavedSuitsLoseTheirRepeatsAndFirstRunTimeIsKept()
    {
        GameData.GetInstance().SetString("suit_unlock", "[\"suit_ninja_red\",\"suit_worker_blue\",\"suit_ninja_red\",\"suit_ninja_white\"]");
        // A first run time that already exists must come through Splash unchanged.
        GameData.GetInstance().SetLong("first_run_time", -8585000000000000001);
        RunSplash();

        // A new GameData instance reads the values back after EngineHost.Reset. The suit list
        // keeps the first copy of each repeated suit and the original order.
        EngineHost.Reset();
        GameData saved = new GameData();
        Assert.Equal("[\"suit_ninja_red\",\"suit_worker_blue\",\"suit_ninja_white\"]", saved.GetString("suit_unlock"));
        Assert.Equal(-8585000000000000001, saved.GetLong("first_run_time"));
    }
}
