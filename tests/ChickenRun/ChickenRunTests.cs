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
        Tap("tap_to_continue");
        // The dialog chooses double jump (200 coins) by itself.
        Assert.Equal(800, GameData.GetInstance().GetInt("coin"));
        Assert.Equal(Status.Start, Logic.status);
        Assert.False(Quest.gameObject.activeSelf);
        float x = Chicken.transform.position.x;
        Frames(3);
        Assert.Equal(CharacterStatus.AutoRun, Chicken.GetStatus());
        Assert.True(Chicken.transform.position.x > x);
        Transform last = Course.transform.GetChild(Course.transform.childCount - 1);
        Assert.True(last.position.x > Chicken.transform.position.x + 20);

        PressEscape();
        Assert.Equal(Status.Pause, Logic.status);
        Assert.True(PauseDialog.activeSelf);
        x = Chicken.transform.position.x;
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
        Tap("Rocket");
        Tap("tap_to_continue");
        Frames(1);
        // No physics: the contacts are delivered as the engine would deliver them.
        Collider body = Chicken.GetComponent<CharacterController>();
        GameObject.Find("Booster(Clone)").SendMessage("OnTriggerEnter", body);
        Frames(1);
        Assert.Equal(CharacterStatus.AutoRunNoFallBoost, Chicken.GetStatus());
        Assert.Null(GameObject.Find("Booster(Clone)"));

        Until(() => GameObject.Find("Coins").GetComponentInChildren<Coin>(true) != null, () => OnGround(10));
        GameObject.Find("Coins").GetComponentInChildren<Coin>(true).SendMessage("OnTriggerEnter", body);
        Frames(1);
        Assert.Equal("1", GameObject.Find("CoinTips").transform.GetChild(0).GetComponent<TypogenicText2D>().Text);
    }

    [Fact]
    public void ReachingTheTargetCompletesAndSavesTheLevel()
    {
        Build(4);
        Tap("tap_to_continue");
        Collider body = Chicken.GetComponent<CharacterController>();
        bool picked = false;
        Until(() => Logic.status == Status.Complete, () =>
        {
            OnGround(10);
            Coin coin = GameObject.Find("Coins").GetComponentInChildren<Coin>();
            if (!picked && coin != null)
            {
                coin.SendMessage("OnTriggerEnter", body);
                picked = true;
            }
        });

        Assert.Equal(CharacterStatus.Win, Chicken.GetStatus());
        GameData data = GameData.GetInstance();
        // 1.7 s run, no death: 3 stars; target 500, 40 s: 500 * 5 + 3 * 5000 + 5 * (40 - 1)^2.
        Assert.Equal(1f, data.GetFloatInArray("level_best_time", 4));
        Assert.Equal(3, data.GetIntInArray("level_achieve_stars", 4));
        Assert.Equal(2500 + 15000 + 5 * 39 * 39, data.GetIntInArray("level_best_scores", 4));
        Assert.Equal((int)GameLevelStatus.Complete, data.GetIntInArray("level_status", 4));
        Assert.Equal((int)GameLevelStatus.NotComplete, data.GetIntInArray("level_status", 5));
        Assert.Equal(5, data.GetInt("level_current"));
        Assert.Equal(3, data.GetInt("level_total_stars"));

        // The complete dialog credits the picked coin, the first 3-star gems and a chest rolled from the level's bonus.
        Until(() => GameObject.Find("Complete Dialog") != null);
        Assert.Equal(800 + 1, data.GetInt("coin"));
        Assert.Equal(10, data.GetInt("gem"));
        Assert.Contains(data.GetString("complete_and_get_chest"), new[] { "Silver", "Gold" });
    }

    [Fact]
    public void FallingSpendsLivesThenTheFailDialogRetriesOrLeaves()
    {
        Build(4);
        Tap("Life");
        Tap("tap_to_continue");
        Frames(1);
        Assert.Equal("2", Lives.Text);
        Until(() => Chicken.GetStatus() == CharacterStatus.SaveLife);
        Frames(1);
        Assert.Equal("1", Lives.Text);
        Until(() => Chicken.GetStatus() != CharacterStatus.SaveLife, () => OnGround(0));
        Assert.Equal(CharacterStatus.AutoRun, Chicken.GetStatus());

        Until(() => Shown("Fail Dialog") != null);
        Assert.Null(Shown("Game Over Dialog"));
        Frames(1);
        Shown("Fail Dialog").GetComponent<FailDialog>().OnClick(new GameObject("NegativeButton"));
        Assert.Equal(Status.Renew, Logic.status);
        Assert.True(Quest.gameObject.activeSelf);
        foreach (Transform platform in Course.transform)
            Assert.False(platform.gameObject.activeSelf);
        Tap("tap_to_continue");
        Frames(1);
        Assert.True(Course.transform.GetChild(0).gameObject.activeSelf);

        Main.HandleMessage(HostMessage(4398, 1));
        Until(() => Shown("Game Over Dialog") != null);
        Until(() => Shown("Fail Dialog") != null);
        Frames(1);
        Shown("Fail Dialog").GetComponent<FailDialog>().OnClick(new GameObject("close"));
        Assert.Equal("LevelMap", ActiveScene);
    }

    [Fact]
    public void BoughtItemsAreNotGrantedAgainOnRetry()
    {
        Build(4);
        Tap("Rocket");
        Tap("LifeVideo");
        Main.HandleMessage(HostMessage(4399, 1));
        Tap("tap_to_continue");
        Frames(1);
        Assert.NotNull(GameObject.Find("Booster(Clone)"));
        Assert.Equal("2", Lives.Text);

        Until(() => Shown("Fail Dialog") != null);
        Frames(1);
        Shown("Fail Dialog").GetComponent<FailDialog>().OnClick(new GameObject("NegativeButton"));
        Tap("tap_to_continue");
        Frames(1);
        Assert.Null(GameObject.Find("Booster(Clone)"));
        Assert.Equal("1", Lives.Text);
    }

    [Fact]
    public void ReloadedLevelKeepsItsBestTimeAndCompletionTime()
    {
        GameLevelManagerNew.Load();
        GameLevelInfo level = GameLevelManagerNew.GetGameLevelInfos()[0];
        level.levelBestTime = 45.7f;
        level.completeAtServerTime = 1765432100000;
        GameLevelManagerNew.SaveGameLevel(level);

        typeof(GameLevelManagerNew).GetField("sLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        GameLevelManagerNew.Load();
        level = GameLevelManagerNew.GetGameLevelInfos()[0];
        GameLevelManagerNew.SaveGameLevel(level);
        Assert.Equal(45.7f, level.levelBestTime);
        Assert.Equal(1765432100000, GameData.GetInstance().GetLongInArray("level_complete_at_server_time", 0));
    }

    static void PressEscape()
    {
        EngineHost.SetKey(KeyCode.Escape, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.Escape, false);
        Frames(1);
    }
}
