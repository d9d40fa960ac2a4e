/*
 * Checks the level map's chest slots. A chest won in a level, stored under complete_and_get_chest,
 * is placed in a free slot or refused by NoPositionDialog. Tapped chests start or finish their
 * countdown, and opened chests grant rewards and empty their slot. The fourth slot opens with the
 * VIP subscription. Tests seed the chests JSON with SaveChests before Build and Enter, then read
 * it back with Slot, where -1 is the free chest and 0 to 3 are storage. Chest object names carry
 * the state and the slot index, for example ChestCountDown_0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class ChestTests : LevelMapTest
{
    /// <summary>
    /// A free chest with start_timestamp 0, the same value an opened free chest is reset to.
    /// </summary>
    static readonly string FreeChest = ChestJson(ChestType.Free, 0);

    [Fact]
    public void ChestWonAfterLevelLandsInFreeSlotAndTapStartsIt()
    {
        Data.SetString("complete_and_get_chest", "Silver");
        Build();
        Enter();
        Click("getReward");
        Frames(1);

        // The won chest is consumed: its key is cleared and the chest waits in slot 0 for a tap.
        Assert.Equal("", Data.GetString("complete_and_get_chest"));
        Assert.Equal("Silver", (string)Slot(0)["chest_type"]);
        Assert.Equal("ChestTapToUnlock_0", Chest(0).name);

        Tap(Chest(0));
        Frames(1);

        Assert.Equal("ChestCountDown_0", Chest(0).name);
        // The tap starts the countdown at the current time. The 60 s window allows for the frames
        // since Now.
        Assert.InRange(long.Parse(Slot(0)["start_timestamp"]), Now, Now + 60000);
    }

    [Fact]
    public void TutorialChestGuidesFromTapToRewardAndBackHome()
    {
        Data.SetString("complete_and_get_chest", "Fix_Level_1");
        Build();
        Enter();
        Click("getReward");
        Frames(1);
        // The tutorial chest shows the fixed-level chests' shared Bronze image.
        Assert.Equal("Bronze", Chest(0).transform.Find("chest").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // The chestGuide step appears twice, and each tap moves the guide forward.
        foreach (string step in new[] { "chestGuide", "chestGuide" })
        {
            Assert.True(GameObject.Find(step) != null, step);
            Tap(GameObject.Find(step));
            Frames(1);
        }
        Click("done");
        Frames(1);
        // The tutorial chest unlocks hat_cowboy and sets have_guided_clothes to 0. backGuide then
        // sets have_guide_chest_open_now and returns Home.
        Assert.Contains("hat_cowboy", Data.GetString("suit_unlock"));
        Assert.Equal(0, Data.GetInt("have_guided_clothes", 1));
        Tap(GameObject.Find("backGuide"));
        Assert.Equal(1, Data.GetInt("have_guide_chest_open_now"));
        Assert.Equal("Home", ActiveScene);
    }

    [Fact]
    public void CountdownEndOpensChestForRewards()
    {
        // The start is chosen so the Bronze countdown is still running at Enter but ends within
        // the next 75 frames.
        SaveChests(FreeChest, ChestJson(ChestType.Bronze, Now - 3 * Hour + 2000), EmptySlot, EmptySlot);
        Build();
        Enter();
        Assert.Equal("ChestCountDown_0", Chest(0).name);
        Frames(75);
        Assert.Equal("ChestOpenNow_0", Chest(0).name);

        Tap(Chest(0));
        Frames(1);
        // mRewardData is read through reflection before done. It holds alternating type and amount
        // strings: coin, gem or suit, each followed by its value.
        string[] rewards = (string[])typeof(GetRewardDialog).GetField("mRewardData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Shown<GetRewardDialog>());
        Click("done");
        Frames(1);

        int coin = 0, gem = 0;
        List<string> suits = new List<string>();
        for (int i = 0; i < rewards.Length; i += 2)
        {
            if (rewards[i] == "suit")
                suits.Add(rewards[i + 1]);
            else
                Assert.Contains(rewards[i], new[] { "coin", "gem" });
            coin += rewards[i] == "coin" ? int.Parse(rewards[i + 1]) : 0;
            gem += rewards[i] == "gem" ? int.Parse(rewards[i + 1]) : 0;
        }
        // Two type and amount pairs are expected. Starting from no coins or gems, the balances
        // must equal the granted sums, and suit_unlock must list the granted suits in order.
        Assert.Equal(4, rewards.Length);
        Assert.True(coin >= 50);
        Assert.Equal(coin, Data.GetInt("coin"));
        Assert.Equal(gem, Data.GetInt("gem"));
        Assert.Equal(suits, Enumerable.Range(0, Data.GetArray("suit_unlock").Count).Select(i => Data.GetStringInArray("suit_unlock", i)));
        Assert.Equal("Empty", (string)Slot(0)["chest_type"]);
        Assert.Equal("ChestEmpty_0", Chest(0).name);
        Assert.Null(Shown<AbstractDialog>());
    }

    [Fact]
    public void OpenNowSpendsWhatTheCountdownCosts()
    {
        Data.SetInt("gem", 20);
        // The Silver chest's remaining countdown is priced at 12 gems, so paying leaves 20 - 12 =
        // 8.
        SaveChests(FreeChest, ChestJson(ChestType.Silver, Now - 3 * Hour - 1000), EmptySlot, EmptySlot);
        Build();
        Enter();
        Tap(Chest(0));
        Frames(1);
        Assert.Equal("12", Text(Shown<OpenNowDialog>().m_CostText));

        Click("purchase");
        Frames(1);

        Assert.Equal(8, Data.GetInt("gem"));
        Assert.NotNull(Shown<GetRewardDialog>());
        Assert.Equal("Empty", (string)Slot(0)["chest_type"]);
    }

    [Fact]
    public void FullStorageOffersNoPositionDialog()
    {
        string bronze = ChestJson(ChestType.Bronze, 0);
        // The three storage slots are full and the fourth is Locked, so a won Gold chest has
        // nowhere to go. Cancelling discards it and leaves the slots as they were.
        SaveChests(FreeChest, bronze, bronze, bronze);
        Data.SetString("complete_and_get_chest", "Gold");
        Build();
        Enter();
        Assert.NotNull(Shown<NoPositionDialog>());

        Click("cancel");
        Frames(1);

        Assert.Null(Shown<AbstractDialog>());
        Assert.Equal("", Data.GetString("complete_and_get_chest"));
        Assert.Equal(new[] { "Bronze", "Bronze", "Bronze", "Locked" }, Slots());
    }

    [Fact]
    public void OpenedFreeChestRenews()
    {
        // A free chest started more than 8 h ago shows as ChestFreeOpen. Opening it resets
        // start_timestamp to "0" and shows ChestFree, and the next tap starts a new countdown.
        SaveChests(ChestJson(ChestType.Free, Now - 8 * Hour - 1000), EmptySlot, EmptySlot, EmptySlot);
        Build();
        Enter();
        Assert.Equal("ChestFreeOpen(Clone)", FreeChestLayout.transform.GetChild(0).name);

        Tap(FreeChestLayout.transform.GetChild(0).gameObject);
        Frames(1);

        Assert.NotNull(Shown<GetRewardDialog>());
        Assert.Equal("0", (string)Slot(-1)["start_timestamp"]);
        Assert.Equal("ChestFree(Clone)", FreeChestLayout.transform.GetChild(0).name);

        Click("done");
        Tap(FreeChestLayout.transform.GetChild(0).gameObject);
        Frames(1);

        Assert.Equal("ChestFreeCountDown(Clone)", FreeChestLayout.transform.GetChild(0).name);
        Assert.InRange(long.Parse(Slot(-1)["start_timestamp"]), Now, Now + 60000);
    }

    [Fact]
    public void FourthSlotFollowsVip()
    {
        Build();
        Enter();
        Assert.Equal("ChestAdd(Clone)", Chest(3).name);
        Assert.Equal("Locked", (string)Slot(3)["chest_type"]);

        // After the subscription is paid, the slot changes only once a 4497 server-time message
        // and a frame have passed.
        Billing.Store.SetPaid(11);
        PurchaseManager.GetInstance().PurchaseByGp("Vip_Subscription", "1");
        Map.HandleMessage(HostMessage(4497, extra: "" + Now));
        Frames(1);

        Assert.Equal("ChestEmpty_3", Chest(3).name);
        Assert.Equal("Empty", (string)Slot(3)["chest_type"]);
    }

    [Fact]
    public void SubscriberEntersWithFourthSlotOpen()
    {
        SaveChests(FreeChest, EmptySlot, EmptySlot, EmptySlot, ChestJson(ChestType.Locked, 0));
        Build();
        Billing.Store.SetPaid(11);
        PurchaseManager.GetInstance().PurchaseByGp("Vip_Subscription", "1");
        // The purchase happens after Build but before Enter, so slot 3 is already Empty on
        // entering.
        Enter();

        Assert.Equal("ChestEmpty_3", Chest(3).name);
        Assert.Equal("Empty", (string)Slot(3)["chest_type"]);
    }

    [Fact]
    public void VideoResultOpensChestOnce()
    {
        string bronze = ChestJson(ChestType.Bronze, 0);
        SaveChests(FreeChest, bronze, bronze, bronze);
        Data.SetString("complete_and_get_chest", "Bronze");
        Build();
        // 4398 with 1, handled before Enter, shows the watchAD button. Clicking it sends one 4303
        // with arg1 2, and the 4399 reply opens the won chest.
        Map.HandleMessage(HostMessage(4398, 1));
        Enter();
        Assert.True(Shown<NoPositionDialog>().m_ButtonWatchAD.activeSelf);

        Click("watchAD");
        Assert.Equal(2, Assert.Single(Sent(4303)).arg1);
        Map.HandleMessage(HostMessage(4399, 1));
        Frames(1);

        Assert.NotNull(Shown<GetRewardDialog>());
        Assert.Equal("", Data.GetString("complete_and_get_chest"));
        Assert.Equal(1, Data.GetInt("total_reward_chest"));

        // A repeated 4399 reply opens no second chest, so total_reward_chest stays 1.
        Map.HandleMessage(HostMessage(4399, 1));
        Frames(1);

        Assert.Equal(1, Data.GetInt("total_reward_chest"));
    }
}
