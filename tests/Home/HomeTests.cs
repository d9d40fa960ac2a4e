/*
 * Builds the Home scene and checks where its buttons lead, the exit dialog on the back key, the
 * golden-finger host commands, and how server-time messages drive chests and the stored reward
 * time. Start works in two steps: the click plays the chicken's exit animation, and the scene
 * change waits for OnHomeChickenExitAnimationEnd, which the tests send to ChickenRoot by hand.
 */
using System;
using UnityEngine;
using Xunit;

public class HomeTests : HomeTest
{
    [Fact]
    public void FirstStartEntersTheFirstLevelAfterTheExitAnimation()
    {
        BuildHome(firstRun: true);
        Frames(1);
        // On a first run, tapping the character and then Start sends one 4101 with video_start and
        // sets life to 9. The run goes straight into Chicken Run at level index 0.
        TapCharacter();
        Home.OnClick(Named("Start"));

        Assert.Equal("video_start", Assert.Single(Sent(4101)).extra);
        Assert.Equal(9, Data.GetInt("life"));
        Assert.Equal(Animator.StringToHash("chicken_out1"), ChickenRoot.GetComponent<Animator>().playingHash);
        Assert.Equal("Home", ActiveScene);
        ChickenRoot.SendMessage("OnHomeChickenExitAnimationEnd");
        Assert.Equal("Chicken Run", ActiveScene);
        Assert.Equal(0, LevelConfigManager.sPlayingLevelIndex);
    }

    [Fact]
    public void LaterStartsOpenTheLevelMapAndMenuButtonsTheirScenes()
    {
        BuildHome();
        Frames(1);
        Home.OnClick(Named("Start"));
        // A Shop click during the exit animation does not replace Start: the animation end still
        // leads to LevelMap, and no 4101 is sent.
        Home.OnClick(Named("Shop"));
        ChickenRoot.SendMessage("OnHomeChickenExitAnimationEnd");
        Assert.Equal("LevelMap", ActiveScene);
        Assert.Empty(Sent(4101));

        // Each menu button is checked on a freshly built Home, because a click leaves the scene.
        foreach (string button in new[] { "Shop", "Clothes", "Ranking" })
        {
            BuildHome();
            Frames(1);
            Home.OnClick(Named(button));
            Assert.Equal(button, ActiveScene);
        }
        BuildHome();
        Frames(1);
        // On a later run, tapping the character opens Role.
        TapCharacter();
        Assert.Equal("Role", ActiveScene);
    }

    [Fact]
    public void BackKeyExitDialogQuitsThroughTheHost()
    {
        BuildHome();
        Frames(1);
        GeneralDialog dialog = PressBack();
        Assert.Equal("EXIT GAME", dialog.m_Title.Text);
        Click(dialog, "EXIT GAME_PositiveButton");

        Assert.Single(Sent(4103));
        Frames(1);
        Assert.Null(Shown<GeneralDialog>());
    }

    [Fact]
    public void GoldenFingerOpensOnTheExitTitleAndSetsBalancesLevelAndDeletesAKey()
    {
        Data.SetString("nickname", "Hen");
        AndroidHost.GoldenFingerEnabled = true;
        BuildHome();
        Frames(1);
        GeneralDialog exit = PressBack();
        // Three clicks on the exit dialog's title open the golden finger, which sends one 4102.
        for (int i = 0; i < 3; i++)
            Click(exit, "EXIT GAME_title");
        Assert.Single(Sent(4102));

        Home.HandleMessage(HostMessage(4104, 120, 0, "set_coin"));
        Home.HandleMessage(HostMessage(4104, 30, 0, "set_gem"));
        // set_life with -4 leaves both the stored life and the bar text at 0.
        Home.HandleMessage(HostMessage(4104, -4, 0, "set_life"));
        Home.HandleMessage(HostMessage(4104, 5, 0, "set_level"));
        // A key name after delete_key_ removes that key, here the nickname set above.
        Home.HandleMessage(HostMessage(4104, 0, 0, "delete_key_nickname"));

        Assert.Equal("120", Bar.m_CoinText.Text);
        Assert.Equal(120, Data.GetInt("coin"));
        Assert.Equal(30, Data.GetInt("gem"));
        Assert.Equal("0", Bar.m_LifeText.Text);
        Assert.Equal(0, Data.GetInt("life"));
        GameLevelInfo[] levels = GameLevelManagerNew.GetGameLevelInfos();
        Assert.Equal(new[] { GameLevelStatus.Complete, GameLevelStatus.NotComplete, GameLevelStatus.Locked },
            new[] { levels[3].status, levels[4].status, levels[5].status });
        Assert.Equal(4, Data.GetInt("level_current"));
        Assert.Equal(9, Data.GetInt("level_total_stars"));
        Assert.False(Data.HasKey("nickname"));
    }

    [Fact]
    public void ServerTimeRunsChestsAndPauseStoresTheRewardTime()
    {
        long now = 1765432100000;
        // The Silver chest in storage starts at now + 59000 with an interval of 3600000 ms.
        Data.SetString("chests", "{\"chest_free\":{\"chest_type\":\"Free\",\"start_timestamp\":\"0\",\"interval_timestamp\":\"0\"},"
            + "\"chest_storage\":[{\"chest_type\":\"Silver\",\"start_timestamp\":\"" + (now + 59000)
            + "\",\"interval_timestamp\":\"3600000\"}]}");
        BuildHome();
        Home.HandleMessage(HostMessage(4497, extra: "" + now));
        Frames(1);

        Home.HandleMessage(HostMessage(4497, extra: "" + (now + 60000)));
        // The service timestamp follows the latest 4497 plus local time elapsed, so it sits 60 to
        // 61 s past now.
        Assert.InRange(TimeUtil.GetServiceTimestamp() - now, 60000, 61000);

        // Message 12 stores get_reward_time in the host preferences. The chest ends at now +
        // 3659000, which is 3599000 ms after the server time, hence the window ahead of the local
        // clock.
        Home.HandleMessage(HostMessage(12));
        long rewardAt = AndroidHost.SharedPreferencesLong["get_reward_time"];
        Assert.InRange(rewardAt - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 3590000, 3599000);
    }
}
