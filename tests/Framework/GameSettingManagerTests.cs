using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameSettingManagerTests : GameTest
{
    [Fact]
    public void SavingBeforeAnyReadKeepsTheStoredSettings()
    {
        // Utils keeps the documents folder it was first given; this test's save folder is asked for anew.
        typeof(Utils).GetField("strDocumentPath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        string path = Utils.GetiPhoneDocumentsPath() + "settings.dat";
        string[] stored = { "version=1.0f", "music=False", "sfx=False", "latest_help_control=normal", "help_control_needed=False", "start_video_played=True" };
        File.WriteAllLines(path, stored);

        new GameObject("Game Level Manager").AddComponent<GameSettingManager>().SetStartVideoPlayed(true);
        Assert.Equal(stored, File.ReadAllLines(path));

        // As completing the level that unlocks speed-up does, in a new play scene.
        new GameObject("Game Level Manager").AddComponent<GameSettingManager>().SetLatestHelpControl("speedup");
        Assert.Equal(new[] { "version=1.0f", "music=False", "sfx=False", "latest_help_control=speedup", "help_control_needed=True", "start_video_played=True" },
            File.ReadAllLines(path));
    }
}
