using System.Threading;
using UnityEngine;
using Xunit;

public class TimeUtilTests : GameTest
{
    [Fact]
    public void ServerTimeIsZeroUntil4497ThenRunsOn()
    {
        SceneMain scene = new GameObject("Main").AddComponent<SceneMain>();
        Assert.Equal(0, TimeUtil.GetServiceTimestamp());

        scene.HandleMessage(HostMessage(4497, extra: "1765432100000"));
        long first = TimeUtil.GetServiceTimestamp();
        Thread.Sleep(30);
        Assert.InRange(first, 1765432100000, 1765432100000 + 1000);
        Assert.True(TimeUtil.GetServiceTimestamp() >= first + 20);
    }
}
