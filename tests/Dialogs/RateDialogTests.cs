using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rate and feedback dialogs of the Chicken Run scene, with what they find: "/Main" (ChickenRun with its dialog
/// prefabs, DialogManagerNew) and "/Game Logic" (GameLogic, with the objects its Awake finds).
/// </summary>
public class RateDialogTests : HomeTest
{
    ChickenRun mChickenRun;

    void BuildChickenRun()
    {
        GameObject screen = new GameObject("Screen Item");
        GameObject matchInfo = Inactive("Match Info", screen.transform);
        MatchInfo info = matchInfo.AddComponent<MatchInfo>();
        info.lifeIcon = info.digit = new[] { new Texture2D(8, 8, TextureFormat.ARGB32, false) };
        info.warning = info.lifeIcon[0];
        info.texItem = new Texture2D[0];
        matchInfo.SetActive(true);
        Child(screen, "Screen Effect").AddComponent<ScreenEffect>();
        BuildMatchInfoNew();
        BuildBackground();

        GameObject main = Inactive("Main");
        main.AddComponent<DialogManagerNew>().m_DialogCanvas = DialogCanvas = new GameObject("DialogCanvas");
        main.AddComponent<DialogManager>().m_dialogs = new[] { Child(main, "Game Pause Dialog"), Child(main, "Complete Dialog") };
        main.transform.GetChild(0).gameObject.AddComponent<GamePauseDialog>();
        main.transform.GetChild(1).gameObject.AddComponent<CompleteDialog>();
        mChickenRun = main.AddComponent<ChickenRun>();
        mChickenRun.mDialogManager = main.GetComponent<DialogManagerNew>();
        mChickenRun.mtlPlatformSurface = mChickenRun.mtlPlatformBase = Resources.Load<Material>("Materials/platform");
        GameObject tip = Prefab("RateTipDialog");
        tip.AddComponent<RateTipDialog>();
        tip.AddComponent<TypogenicTextHolder2D>();
        Text(tip, "text").Text = "Rate us within {DAYS}";
        GameObject feedback = Prefab("FeedbackDialog");
        feedback.AddComponent<FeedbackDialog>();
        Child(Child(Child(feedback, "body"), "content"), "InputField").AddComponent<InputField>();
        mChickenRun.dialogs = new GameObject[8];
        mChickenRun.dialogs[ChickenRun.RATE_TIP_DIALOG_INDEX] = tip;
        mChickenRun.dialogs[ChickenRun.RATE_STARS_DIALOG_INDEX] = Prefab("RateStarsDialog");
        mChickenRun.dialogs[ChickenRun.RATE_STARS_DIALOG_INDEX].AddComponent<RateStarsDialog>();
        mChickenRun.dialogs[ChickenRun.FEEDBACK_DIALOG_INDEX] = feedback;
        main.SetActive(true);

        GameObject logic = Inactive("Game Logic");
        GameLogic gameLogic = logic.AddComponent<GameLogic>();
        gameLogic.gameLevelManager = logic.AddComponent<GameLevelManager>();
        gameLogic.character = new GameObject("Chicken");
        logic.SetActive(true);
    }

    static GameObject Rect(GameObject parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void BuildMatchInfoNew()
    {
        GameObject panel = Inactive("Match Info New", new GameObject("Screen Item Canvas").transform);
        panel.AddComponent<MatchInfoNew>();
        foreach (string name in new[] { "DeathPosition", "CurrentProgress", "Warning", "ChickenIcon", "MatchProgress" })
            Rect(panel, name);
        Rect(Rect(panel, "RocketProgress"), "energy");
        Rect(Rect(Rect(Rect(panel, "Info"), "Tips"), "LifeTips"), "text");
        Rect(Rect(panel, "CoinTips"), "text");
        Rect(Rect(panel, "TimeTips"), "text");
        panel.SetActive(true);
    }

    static void BuildBackground()
    {
        GameObject manager = Inactive("Background Manager", new GameObject("Main Camera").transform);
        BackgroundManager background = manager.AddComponent<BackgroundManager>();
        background.themes = new[] { new BackgroundTheme { floatingIdx = -1 } };
        background.texSun = new[] { new Texture2D(8, 8, TextureFormat.ARGB32, false) };
        background.mtlPlatformSurface = background.mtlPlatformBase = Resources.Load<Material>("Materials/platform");
        Child(manager, "Sky").AddComponent<MeshRenderer>();
        Child(manager, "Sun").AddComponent<MeshRenderer>();
        foreach (string mountain in new[] { "Mountain 1", "Mountain 2" })
        {
            GameObject plain = Child(manager, mountain);
            foreach (string part in new[] { "Part 1", "Part 2", "Part 3" })
                Child(plain, part).AddComponent<MeshRenderer>();
        }
        manager.SetActive(true);
    }

    [Fact]
    public void DecliningTheRatingSendsTheTypedFeedbackAndOpensTheLevelMap()
    {
        BuildChickenRun();
        RateTipDialog tip = mChickenRun.ShowDialog(ChickenRun.RATE_TIP_DIALOG_INDEX).GetComponent<RateTipDialog>();
        tip.SetDays(3);
        Assert.Equal("Rate us within 3 Days", tip.GetComponent<TypogenicTextHolder2D>().text.Text);
        tip.OnClick(Named("PositiveButton"));
        Shown<RateStarsDialog>().OnClick(Named("NegativeButton"));
        FeedbackDialog feedback = Shown<FeedbackDialog>();
        feedback.GetComponentInChildren<InputField>().text = "More hats";
        feedback.OnClick(Named("PositiveButton"));

        Assert.Equal("More hats", Assert.Single(Sent(4109)).extra);
        Assert.Equal("LevelMap", ActiveScene);
    }

    [Fact]
    public void RatingOpensTheMarketAndStopsTheTip()
    {
        BuildChickenRun();
        mChickenRun.ShowDialog(ChickenRun.RATE_STARS_DIALOG_INDEX).GetComponent<RateStarsDialog>().OnClick(Named("PositiveButton"));

        AndroidHost.HostMessage market = Assert.Single(Sent(4108));
        Assert.Equal(550, market.delay);
        Assert.Equal(999, Data.GetInt("rate_tip_show_count"));
        Assert.Equal("LevelMap", ActiveScene);
    }
}
