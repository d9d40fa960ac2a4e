/*
 * Checks the play scene's rate tip, rate stars and feedback dialogs as a chain. The tip's positive
 * button leads to the stars dialog, and declining there leads to feedback. Each path ends on the
 * LevelMap scene. BuildWithRateDialogs builds level 4 and installs minimal prefabs for the three
 * dialogs into Main.dialogs at their ChickenRun indexes, before any test shows one.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rate and feedback dialogs that the play scene shows after a level.</summary>
public class RateDialogTests : ChickenRunScene
{
    void BuildWithRateDialogs()
    {
        Build(4);
        GameObject tip = Prefab("RateTipDialog");
        tip.AddComponent<RateTipDialog>();
        tip.AddComponent<TypogenicTextHolder2D>();
        // SetDays replaces the {DAYS} placeholder, so SetDays(3) yields "Rate us within 3 Days".
        Text(tip, "text").Text = "Rate us within {DAYS}";
        GameObject stars = Prefab("RateStarsDialog");
        stars.AddComponent<RateStarsDialog>();
        GameObject feedback = Prefab("FeedbackDialog");
        feedback.AddComponent<FeedbackDialog>();
        // The feedback prefab needs an InputField at body/content/InputField, where the typed text
        // is read from.
        Ui(Ui(Ui(feedback, "body"), "content"), "InputField").AddComponent<InputField>();
        Main.dialogs[ChickenRun.RATE_TIP_DIALOG_INDEX] = tip;
        Main.dialogs[ChickenRun.RATE_STARS_DIALOG_INDEX] = stars;
        Main.dialogs[ChickenRun.FEEDBACK_DIALOG_INDEX] = feedback;
    }

    /// <summary>
    /// Returns the first T under the dialog canvas, where shown dialogs are placed, or null if none
    /// is shown.
    /// </summary>
    T Shown<T>() where T : Component
    {
        return Main.mDialogManager.m_DialogCanvas.GetComponentInChildren<T>();
    }

    [Fact]
    public void DecliningTheRatingSendsTheTypedFeedbackAndOpensTheLevelMap()
    {
        BuildWithRateDialogs();
        RateTipDialog tip = Main.ShowDialog(ChickenRun.RATE_TIP_DIALOG_INDEX).GetComponent<RateTipDialog>();
        tip.SetDays(3);
        Assert.Equal("Rate us within 3 Days", tip.GetComponent<TypogenicTextHolder2D>().text.Text);
        tip.OnClick(new GameObject("PositiveButton"));
        Shown<RateStarsDialog>().OnClick(new GameObject("NegativeButton"));
        FeedbackDialog feedback = Shown<FeedbackDialog>();
        feedback.GetComponentInChildren<InputField>().text = "More hats";
        feedback.OnClick(new GameObject("PositiveButton"));

        // The typed text goes out as the extra of exactly one 4109 host message.
        Assert.Equal("More hats", Assert.Single(Sent(4109)).extra);
        Assert.Equal("LevelMap", ActiveScene);
    }

    [Fact]
    public void RatingOpensTheMarketAndStopsTheTip()
    {
        BuildWithRateDialogs();
        Main.ShowDialog(ChickenRun.RATE_STARS_DIALOG_INDEX).GetComponent<RateStarsDialog>().OnClick(new GameObject("PositiveButton"));

        AndroidHost.HostMessage market = Assert.Single(Sent(4108));
        // Rating sends one 4108 with a delay of 550. rate_tip_show_count becomes 999, which stops
        // the tip from showing again.
        Assert.Equal(550, market.delay);
        Assert.Equal(999, GameData.GetInstance().GetInt("rate_tip_show_count"));
        Assert.Equal("LevelMap", ActiveScene);
    }
}
