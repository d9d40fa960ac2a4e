/*
 * Checks that GameData writes survive EngineHost.Reset and a new GameData. JSON nodes from GetJson
 * are cached live objects that SaveJson persists. Array setters pad unwritten slots with 0, and
 * long values round-trip, including values near the bottom of the range.
 */
using System;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class GameDataTests : GameTest
{
    [Fact]
    public void LiveNodesPaddedArraysAndLongsComeBackNextRun()
    {
        GameData data = GameData.GetInstance();
        JSONClass chests = data.GetJson("chests");
        // GetJson hands back the same node each time, so editing it and calling SaveJson stores
        // the edit.
        Assert.Same(chests, data.GetJson("chests"));
        chests["chest_free"]["chest_type"] = "Gold";
        data.SaveJson("chests");
        // Writing slot 3 pads the array to 4 entries, and the slots not written read 0.
        data.SetIntInArray("level_status", 3, 2);
        // ToBinary packs the local DateTime into a long, and the same long must come back.
        long binary = new DateTime(2020, 5, 17, 8, 30, 0, DateTimeKind.Local).ToBinary();
        data.SetLongInArray("level_map_upgrade_tip_time", 1, binary);
        data.SetLong("first_run_time", long.MinValue + 1);

        EngineHost.Reset();
        GameData next = new GameData();
        Assert.Equal("Gold", (string)next.GetJson("chests")["chest_free"]["chest_type"]);
        Assert.Equal(4, next.GetArray("level_status").Count);
        Assert.Equal(0, next.GetIntInArray("level_status", 2));
        Assert.Equal(2, next.GetIntInArray("level_status", 3));
        Assert.Equal(binary, next.GetLongInArray("level_map_upgrade_tip_time", 1));
        Assert.Equal(long.MinValue + 1, next.GetLong("first_run_time"));
    }

    [Fact]
    public void JsonSetAsTextReplacesTheCachedNode()
    {
        GameData data = GameData.GetInstance();
        data.GetJson("purchase_product")["vip"]["purchase_time"].AsLong = 5;
        data.SaveJson("purchase_product");
        // SetString on a JSON key replaces the cached node. The next GetJson returns the new
        // text's node, not the one edited above.
        data.SetString("purchase_product", "{\"pack\":{\"Pack_Lee Pack\":true}}");
        Assert.True(data.GetJson("purchase_product")["pack"]["Pack_Lee Pack"].AsBool);
    }
}
