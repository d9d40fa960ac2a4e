/*
 * Drives the play scene through whole runs of one level and checks what the quest dialog, the
 * running chicken, the pause key, bought items, lives and the complete and fail dialogs leave on
 * screen and in GameData. Each test starts from Build and taps tap_to_continue to leave the quest
 * dialog. It then advances frames with Until or Frames, optionally passing Drive as the per-frame
 * action, until a status or dialog appears. Coin checks follow from the balance the first test
 * implies: 800 left after a 200-coin double jump means a starting balance of 1000.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ChickenRunTests : ChickenRunScene
{
    [Fact]
    public void ContinueSpendsCoinsThenTheChickenRunsAndPauses()
    {
        Build(4);
        Assert.True(Quest.gameObject.activeSelf);
        // Continuing is what starts the run. The charge is taken at that moment, before any frame
        // passes.
        Tap("tap_to_continue");
        // The dialog chooses double jump (200 coins) by itself.
        Assert.Equal(800, GameData.GetInstance().GetInt("coin"));
        Assert.Equal(Status.Start, Logic.status);
        Assert.False(Quest.gameObject.activeSelf);

        // Drive runs every frame while waiting, so the chicken accelerates. The 0.01 tolerance
        // avoids needing an exact float match with sRunSpeed.
        Until(() => Chicken.GetSpeed() > ChickenMovementConfig.sRunSpeed - 0.01f, Drive);
        Assert.Equal(CharacterStatus.AutoRun, Chicken.GetStatus());
        // Holding left shift raises the speed toward sRunSpeed * sSpeedModifierMax. The key is
        // released once that speed is reached, so later frames run without it.
        EngineHost.SetKey(KeyCode.LeftShift, true);
        Until(() => Chicken.GetSpeed() > ChickenMovementConfig.sRunSpeed * ChickenMovementConfig.sSpeedModifierMax - 0.1f, Drive);
        EngineHost.SetKey(KeyCode.LeftShift, false);
        // Steps collects what it is told in the string told. Waiting for "LJ" and then requiring a
        // leading "J" checks that J was recorded first and LJ after it.
        Steps steps = Chicken.GetComponent<Steps>();
        Until(() => steps.told.Contains("LJ"), Drive);
        Assert.StartsWith("J", steps.told);

        // PressEscape toggles pause. While paused, five frames pass without the chicken's x
        // moving. A second press resumes to Start without leaving the chicken in Pause.
        PressEscape();
        Assert.Equal(Status.Pause, Logic.status);
        Assert.True(PauseDialog.activeSelf);
        float x = Chicken.transform.position.x;
        Frames(5);
        Assert.Equal(x, Chicken.transform.position.x);
        PressEscape();
        Assert.Equal(Status.Start, Logic.status);
        Assert.False(PauseDialog.activeSelf);
        Assert.NotEqual(CharacterStatus.Pause, Chicken.GetStatus());
    }

    [Fact]
    public void PickedRocketBoostsTheChickenAndCoinsAreCounted()
    {
        Build(4);
        // Rocket is tapped in the quest dialog before continuing, so the run starts with it. The
        // chicken reaches AutoRunNoFallBoost and no Booster(Clone) is left in the scene.
        Tap("Rocket");
        Tap("tap_to_continue");
        Until(() => Chicken.GetStatus() == CharacterStatus.AutoRunNoFallBoost, Drive);
        Assert.Null(GameObject.Find("Booster(Clone)"));

        // This waits until the in-run counter shows the first picked coin.
        Until(() => CoinsShown() == "1", Drive);

        // Entered again from the map, the level places no rocket unless it is bought again.
        Build(4);
        Tap("tap_to_continue");
        // One frame lets the started run place its items before the absence of the booster clone
        // is checked.
        Frames(1);
        Assert.Null(GameObject.Find("Booster(Clone)"));
    }

    [Fact]
    public void ReachingTheTargetCompletesAndSavesTheLevel()
    {
        Build(4);
        Tap("tap_to_continue");
        Until(() => Logic.status == Status.Complete, Drive);

        Assert.Equal(CharacterStatus.Win, Chicken.GetStatus());
        GameData data = GameData.GetInstance();
        // No death and within the target time of 40 s: 3 stars; the score is 500 * 5 + 3 * 5000 + 5 * (40 - time)^2.
        float time = data.GetFloatInArray("level_best_time", 4);
        // The time must fall between 30 and 40 for the 3-star score formula to apply. For example,
        // a time of 35 gives 2500 + 15000 + 5 * 5 * 5 = 17625.
        Assert.InRange(time, 30, 40);
        Assert.Equal(3, data.GetIntInArray("level_achieve_stars", 4));
        Assert.Equal(2500 + 15000 + (int)(5 * (40 - time) * (40 - time)), data.GetIntInArray("level_best_scores", 4));
        // Completing index 4 makes index 5 playable as NotComplete and moves level_current to 5.
        Assert.Equal((int)GameLevelStatus.Complete, data.GetIntInArray("level_status", 4));
        Assert.Equal((int)GameLevelStatus.NotComplete, data.GetIntInArray("level_status", 5));
        Assert.Equal(5, data.GetInt("level_current"));
        Assert.Equal(3, data.GetInt("level_total_stars"));

        // The complete dialog credits the coins picked on the way, the first 3-star gems and a chest rolled from the
        // level's bonus.
        int picked = int.Parse(CoinsShown());
        Assert.True(picked > 0);
        // The balance is checked only once the Complete Dialog exists, since that dialog does the
        // crediting. The expected balance is the 800 left after continuing plus the picked coins.
        Until(() => GameObject.Find("Complete Dialog") != null);
        Assert.Equal(800 + picked, data.GetInt("coin"));
        Assert.Equal(10, data.GetInt("gem"));
        Assert.Contains(data.GetString("complete_and_get_chest"), new[] { "Silver", "Gold" });

        // Restarted, the quest dialog shows double jump ticked at 200 coins, and that is what continuing charges.
        GameObject.Find("Complete Dialog").GetComponent<CompleteDialog>().OnClick(new GameObject("RestartButton"));
        Assert.True(Quest.gameObject.activeSelf);
        // The first child of GameProps is the double jump row. The first child of CheckBox is the
        // tick, and the second child under Tips holds the price text.
        Transform doubleJump = GameObject.Find("GameProps").transform.GetChild(0);
        Assert.True(doubleJump.Find("CheckBox").GetChild(0).gameObject.activeSelf);
        Assert.Equal("200", doubleJump.Find("Tips").GetChild(1).GetComponent<TypogenicText2D>().Text);
        Tap("tap_to_continue");
        // Another 200 coins are taken: 800 + picked - 200 = 600 + picked.
        Assert.Equal(600 + picked, data.GetInt("coin"));
    }

    [Fact]
    public void FallingSpendsLivesThenTheFailDialogRetriesOrLeaves()
    {
        Build(4);
        // The bought Life adds one, so the label reads 2 after the first frame of the run.
        Tap("Life");
        Tap("tap_to_continue");
        Frames(1);
        Assert.Equal("2", Lives.Text);
        // Off the ledge the chicken falls at one frame's gravity, not at the fall cap.
        Until(() => !Chicken.IsGrounded());
        Assert.Equal(-ChickenMovementConfig.sGravity * Time.deltaTime, Chicken.GetVelocity().y, 2);
        // Never jumping, the chicken runs into the first gap.
        Until(() => Chicken.GetStatus() == CharacterStatus.SaveLife);
        Frames(1);
        Assert.Equal("1", Lives.Text);
        Until(() => Chicken.GetStatus() != CharacterStatus.SaveLife);
        Assert.Equal(CharacterStatus.AutoRun, Chicken.GetStatus());

        // The next fall opens the Fail Dialog with no Game Over Dialog alongside it.
        Until(() => Shown("Fail Dialog") != null);
        Assert.Null(Shown("Game Over Dialog"));
        Frames(1);
        // NegativeButton retries: the status becomes Renew, the quest dialog returns, and every
        // Course platform stays hidden until continuing shows the first one again.
        Shown("Fail Dialog").GetComponent<FailDialog>().OnClick(new GameObject("NegativeButton"));
        Assert.Equal(Status.Renew, Logic.status);
        Assert.True(Quest.gameObject.activeSelf);
        foreach (Transform platform in Course.transform)
            Assert.False(platform.gameObject.activeSelf);
        Tap("tap_to_continue");
        Frames(1);
        Assert.True(Course.transform.GetChild(0).gameObject.activeSelf);

        // Host message 4398 with 1 is fed straight to Main. After it, a Game Over Dialog appears
        // before the Fail Dialog.
        Main.HandleMessage(HostMessage(4398, 1));
        Until(() => Shown("Game Over Dialog") != null);
        Until(() => Shown("Fail Dialog") != null);
        Frames(1);
        // Closing the Fail Dialog with close leaves the run for the LevelMap scene.
        Shown("Fail Dialog").GetComponent<FailDialog>().OnClick(new GameObject("close"));
        Assert.Equal("LevelMap", ActiveScene);
    }

    [Fact]
    public void BoughtItemsAreNotGrantedAgainOnRetry()
    {
        Build(4);
        // Rocket and LifeVideo are both picked, and host message 4399 with 1 is handled before
        // continuing. The first run therefore has a booster clone and 2 lives.
        Tap("Rocket");
        Tap("LifeVideo");
        Main.HandleMessage(HostMessage(4399, 1));
        Tap("tap_to_continue");
        Frames(1);
        Assert.NotNull(GameObject.Find("Booster(Clone)"));
        Assert.Equal("2", Lives.Text);

        Until(() => Shown("Fail Dialog") != null);
        Frames(1);
        // After the retry, neither purchase is applied again: there is no booster clone and the
        // label is back to 1.
        Shown("Fail Dialog").GetComponent<FailDialog>().OnClick(new GameObject("NegativeButton"));
        Tap("tap_to_continue");
        Frames(1);
        Assert.Null(GameObject.Find("Booster(Clone)"));
        Assert.Equal("1", Lives.Text);
    }

    [Fact]
    public void AfterTheGuideTheRetriedDialogChargesWhatItShows()
    {
        // A Guide prefab with an Image and a LevelGuide is registered before Build(3), so the
        // quest dialog gets a Guide child. That guide reports level 4 and is dismissed with know.
        GameObject guide = Prefab("UIRes/ChickenRun/Dialog/QuestDialog/Guide");
        guide.AddComponent<UnityEngine.UI.Image>();
        guide.AddComponent<LevelGuide>();
        Build(3);
        Tap("tap_to_continue");
        Assert.Equal(4, Quest.transform.Find("Guide").GetComponent<LevelGuide>().level);
        Tap("know");
        Until(() => Shown("Fail Dialog") != null);
        Frames(1);
        Shown("Fail Dialog").GetComponent<FailDialog>().OnClick(new GameObject("NegativeButton"));

        // Double jump shows ticked again; unticked, nothing is charged.
        Assert.True(GameObject.Find("GameProps").transform.GetChild(0).Find("CheckBox").GetChild(0).gameObject.activeSelf);
        // The balance is read after the retry, so only what the next continue charges is compared.
        int coins = GameData.GetInstance().GetInt("coin");
        Tap("DoubleJump");
        Tap("tap_to_continue");
        Assert.Equal(coins, GameData.GetInstance().GetInt("coin"));
    }

    [Fact]
    public void RestartAndNextLevelStartWithNoCoinsAndTheStartingLives()
    {
        Build(4);
        Tap("tap_to_continue");
        Until(() => Logic.status == Status.Complete, Drive);
        Until(() => GameObject.Find("Complete Dialog") != null);
        GameObject.Find("Complete Dialog").GetComponent<CompleteDialog>().OnClick(new GameObject("RestartButton"));
        // Life is bought only for the restarted run. Its counter starts at 0 because the completed
        // run's coins were already credited.
        Tap("Life");
        Tap("tap_to_continue");
        Frames(1);
        // The coins of the completed run are credited, so the restarted run counts its own.
        Assert.Equal("0", CoinsShown());
        Until(() => Logic.status == Status.Complete, Drive);

        // The complete popup's next-level button starts the next level in this scene.
        Assert.True(Logic.OnMenuCommand(GameConstants.KMenuNextLevel, true));
        Assert.True(Quest.gameObject.activeSelf);
        Tap("tap_to_continue");
        Frames(1);
        // The life bought for the restarted run does not carry over, so the next level starts with
        // 1 life and 0 coins.
        Assert.Equal("1", Lives.Text);
        Assert.Equal("0", CoinsShown());
    }

    [Fact]
    public void ReloadedLevelKeepsItsBestTimeAndCompletionTime()
    {
        GameLevelManagerNew.Load();
        GameLevelInfo level = GameLevelManagerNew.GetGameLevelInfos()[0];
        level.levelBestTime = 45.7f;
        level.completeAtServerTime = 1765432100000;
        GameLevelManagerNew.SaveGameLevel(level);

        // Clearing sLoad through reflection makes the next Load read the levels back from GameData
        // instead of the list already held in memory.
        typeof(GameLevelManagerNew).GetField("sLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        GameLevelManagerNew.Load();
        level = GameLevelManagerNew.GetGameLevelInfos()[0];
        // The reloaded level is saved again, and both values must survive. The server time is read
        // back as a long from slot 0 of level_complete_at_server_time.
        GameLevelManagerNew.SaveGameLevel(level);
        Assert.Equal(45.7f, level.levelBestTime);
        Assert.Equal(1765432100000, GameData.GetInstance().GetLongInArray("level_complete_at_server_time", 0));
    }

    /// <summary>
    /// Returns the text of the first child of CoinTips, which is the in-run coin counter.
    /// </summary>
    static string CoinsShown()
    {
        return GameObject.Find("CoinTips").transform.GetChild(0).GetComponent<TypogenicText2D>().Text;
    }

    /// <summary>
    /// Escape is held for one frame and released for one. The key is seen down once, and the next
    /// frame runs with it up.
    /// </summary>
    static void PressEscape()
    {
        EngineHost.SetKey(KeyCode.Escape, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.Escape, false);
        Frames(1);
    }
}
