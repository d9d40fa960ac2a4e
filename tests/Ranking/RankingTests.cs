/*
 * Opens the Ranking scene with its tab, title bar, rank list and row prefab. It then drives the
 * scene through host messages: the STORY board request, the board reply, a nickname change, and
 * the score upload sent when a completed level is saved. Replies are delivered through SendMessage
 * on Main, and requests are read back with Sent.
 */
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankingTests : MenuSceneTest
{
    /// <summary>
    /// Two ranked players; the user is "User" at rank 2 in both ranks and curRanks.
    /// </summary>
    const string Board = "{\"total\":2,\"gameMode\":\"STORY\","
        + "\"ranks\":[{\"id\":\"a1\",\"name\":\"Ann\",\"rank\":1,\"score\":900},{\"id\":\"user\",\"name\":\"User\",\"rank\":2,\"score\":500}],"
        + "\"curRanks\":[{\"id\":\"user\",\"name\":\"User\",\"rank\":2,\"score\":500}]}";

    [Fact]
    public void BoardNicknameAndScoreUpload()
    {
        Ranking ranking = NewScene<Ranking>();
        GameObject tabs = new GameObject("Tabs");
        // Only the STORY tab exists, with its Focus and UnFocus children.
        Make(tabs, "TabSTORY/Focus");
        Make(tabs, "TabSTORY/UnFocus");
        RankingTabs rankingTabs = Main.AddComponent<RankingTabs>();
        rankingTabs.tabsObject = tabs;
        RankingsManager rankings = rankingTabs.rankingsManager = Main.AddComponent<RankingsManager>();
        rankings.scrollParent = new GameObject("Scroll");
        // Board rows are placed under RankList.
        rankings.mRankList = Child(rankings.scrollParent, "RankList").AddComponent<RankList>();
        GameObject title = Child(Main, "TitleBar");
        rankings.titlebar = title.AddComponent<RankingTitleBar>();
        rankings.titlebar.m_Nickname = Label(title, "Nickname");
        rankings.titlebar.m_Rank = Label(title, "Rank");
        rankings.titlebar.m_Score = Label(title, "Score");
        // Each row has a Character image and RankNum, Nickname and Score labels, which Text reads
        // by path.
        GameObject row = Prefab("UIRes/Rankings/RankItem");
        row.AddComponent<Image>();
        Make(row, "Character").AddComponent<Image>();
        foreach (string label in new[] { "RankNum", "Nickname", "Score" })
            Label(row, label);
        row.AddComponent<RankingItem>();
        Open();

        // Opening sends exactly one 4401 request, carrying "STORY".
        Assert.Equal("STORY", Sent(4401).Single().extra);
        // The host calls HandleRankingsMessage by name on the object that carries RankingsManager.
        Main.SendMessage("HandleRankingsMessage", HostMessage(4499, extra: Board));
        Frames(1);
        // The rows keep the order of ranks, and the Loading child is gone once the board has
        // arrived.
        Assert.Equal(new[] { "Ann", "User" }, rankings.mRankList.transform.Cast<Transform>().Select(t => Text(t.gameObject, "Nickname")));
        Assert.Null(rankings.scrollParent.transform.Find("Loading"));
        Assert.Equal("Rank:2", Text(title, "Rank"));

        Click(ranking, "NameEditor");
        // The name editor sends the current nickname; the reply "Neo" renames both the title and
        // the user's row, which is the second.
        Assert.Equal("User", Sent(4405).Single().extra);
        Main.SendMessage("HandleRankingsMessage", HostMessage(4496, extra: "Neo"));
        Assert.Equal("Neo", Text(title, "Nickname"));
        Assert.Equal("Neo", Text(rankings.mRankList.transform.GetChild(1).gameObject, "Nickname"));

        GameLevelManagerNew.Load();
        GameLevelInfo level = GameLevelManagerNew.GetGameLevelInfos()[0];
        level.bestScore = 700;
        level.status = GameLevelStatus.Complete;
        // Saving a completed level with best score 700 sends one upload carrying that score, the
        // new nickname and the mode.
        GameLevelManagerNew.SaveGameLevel(level);
        JSONNode upload = JSON.Parse(Sent(4402).Single().extra);
        Assert.Equal(new[] { "700", "Neo", "STORY" }, new[] { upload["score"].Value, upload["nickname"].Value, upload["mode"].Value });
    }
}
