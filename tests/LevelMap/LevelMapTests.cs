/*
 * Runs the LevelMap scene through LevelMapTest. Each test first writes save values, then calls
 * Build and Enter, then taps a level or a dialog button and checks the save, the active scene or
 * the open dialog. The cases cover stars and island locks, spending a life and the not-enough
 * dialog, lives restored from the server time, the upgrade tip leading to Role, and a single life
 * timer after repeated time replies.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelMapTests : LevelMapTest
{
    [Fact]
    public void MapShowsProgressAndCurrentLevelSpendsLifeToRun()
    {
        // Collected stars are summed: 3 + 2 gives the "5" checked on StarCollected.
        Data.SetString("level_achieve_stars", "[3,2]");
        // One status for each level id from 1 to 6. The asserted tags follow it: status 2 gives
        // prefabs[2], 1 gives prefabs[1] and 0 gives prefabs[0], while level 5 is checked against
        // prefabs[3].
        Data.SetString("level_status", "[2,2,1,0,0,0]");
        Data.SetInt("level_current", 2);
        Data.SetInt("life", 5);
        Build();
        Enter();

        Assert.Equal("5", Text(GameObject.Find("StarCollected")));
        Transform sunny = Islands.transform.Find("Content/Sunny Island"), frost = Islands.transform.Find("Content/Frost Island");
        Assert.False(sunny.Find("lock").gameObject.activeSelf);
        Assert.Null(sunny.Find("island").GetComponent<Image>().material);
        Assert.True(frost.Find("lock").gameObject.activeSelf);
        // Frost Island stays locked with "10" on its lock and has a material on its island image,
        // while Sunny Island has none.
        Assert.Equal("10", Text(frost.Find("lock").gameObject));
        Assert.NotNull(frost.Find("island").GetComponent<Image>().material);
        string[] prefabs = ResourceDef.LEVEL_PREFABS;
        Assert.Equal(new[] { prefabs[2], prefabs[2], prefabs[1], prefabs[0], prefabs[3], prefabs[0] },
            new[] { 1, 2, 3, 4, 5, 6 }.Select(id => Level(id).tag));
        Assert.True(Level(1).transform.Find("Star3").gameObject.activeSelf);
        Assert.False(Level(2).transform.Find("Star3").gameObject.activeSelf);
        Assert.NotNull(Level(2).GetComponent<Button>());
        Assert.Null(Level(6).GetComponent<Button>());
        Assert.NotNull(Level(6).transform.Find("cloud"));

        // The button is the child named "level_3"; level id 3 is played as index 2, and one of the
        // five lives is spent.
        Tap(Level(3).transform.Find("level_3").gameObject);

        Assert.Equal(4, Data.GetInt("life"));
        Assert.Equal("Chicken Run", ActiveScene);
        Assert.Equal(2, LevelConfigManager.sPlayingLevelIndex);
    }

    [Fact]
    public void UpgradeTipAfterALevelLeadsToItsCharacter()
    {
        LevelConfigManager.sPlayingLevelIndex = 9;
        LevelMap.PrepareToShowUpgradeTip(9);
        Build();
        GameObject tip = Prefab("Dialog/UpgradeTipDialog", typeof(UpgradeTipDialog), "button1");
        Part(Part(Part(Part(tip, "body"), "content"), "item1"), "icon");
        // The tip dialog reaches the map through m_Dialogs and is set before Enter.
        Map.m_Dialogs = new[] { tip };
        Enter();

        Click("button1");
        Assert.Equal("Role", ActiveScene);
        // Role gets the character to show first through a private static field, read here by
        // reflection.
        Assert.Equal("swordsman", typeof(Role).GetField("sStartDisplayingChicken", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
    }

    [Fact]
    public void NoLivesOpenNotEnoughDialog()
    {
        // No life is saved, so level 1 is tapped with 0 lives.
        Build();
        Enter();
        Tap(Level(1).transform.Find("level_1").gameObject);
        Frames(1);

        ResourceDialog dialog = Shown<ResourceDialog>();
        Assert.StartsWith("ResLifeDialog", dialog.name);
        Assert.Equal("life", dialog.resourceType);
        // Exactly one life is missing; the life count stays at 0 and the scene does not change.
        Assert.Equal(1, dialog.mLackCount);
        Assert.Equal(0, Data.GetInt("life"));
        Assert.Equal("LevelMap", ActiveScene);
    }

    [Fact]
    public void LivesComeBackOverServerTime()
    {
        Data.SetInt("life", 5);
        // Two intervals of 300000 ms plus 1000 ms have passed. 5 + 2 gives 7 lives, and the start
        // time moves on by 600000 to Now - 1000, so the extra 1000 ms count toward the next life.
        Data.SetString("life_last_start_time", "" + (Now - 2 * 300000 - 1000));
        Build();
        Enter();

        Assert.Equal(7, Data.GetInt("life"));
        Assert.Equal("" + (Now - 1000), Data.GetString("life_last_start_time"));
    }

    [Fact]
    public void OneLifeTimerRunsAfterRestarts()
    {
        Data.SetInt("life", 5);
        Build();
        Enter();
        // A second server time reply with the same time.
        Map.HandleMessage(HostMessage(4497, extra: "" + Now));
        Frames(1);

        TimerManager timers = Map.GetComponent<TimerManager>();
        // The private timer list, read by reflection, still holds one timer after both replies.
        IList list = (IList)typeof(TimerManager).GetField("mTimers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(timers);
        Assert.Single(list);
    }
}
