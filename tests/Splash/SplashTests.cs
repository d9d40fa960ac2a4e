using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
    [Fact]
    public void StartPreloadsAndAsksForHome()
    {
        new GameObject("Main").AddComponent<Splash>();
        EngineHost.Run(10);

        Assert.True(EngineHost.QuitRequested);
        Assert.Equal(new[] { 3562, 4540, 4726, 4724 }, Sent(4300).ConvertAll(m => m.arg1));
        Assert.True(GameData.GetInstance().HasKey("first_run_time"));
        Assert.Equal("Home", ActiveScene);
    }
}
