/*
 * Opens the setting dialog from Home and flips sound and music. Each switch must be saved as 0,
 * applied to the audio and reported to the host. The test then feeds update-check replies (host
 * message 4107) to Home to see which dialog each one opens.
 */
using UnityEngine;
using Xunit;

public class SettingDialogTests : HomeTest
{
    [Fact]
    public void SwitchesAreSavedAndAppliedAndTheUpdateCheckShowsItsResult()
    {
        BuildHome();
        Frames(1);
        Home.OnClick(Named("Setting"));
        Frames(1);
        SettingDialog setting = Shown<SettingDialog>();
        Click(setting, "SoundToggleButton");
        Click(setting, "MusicToggleButton");
        Click(setting, "CheckUpdate");

        Assert.False(Utils.isSfxEnabled);
        Assert.Equal(0, Data.GetInt("setting_sound_switch", 1));
        Assert.True(setting.transform.Find("body/Options/Sound/SoundToggleButton/off").gameObject.activeSelf);
        Assert.False(Utils.isBgMusicEnabled);
        Assert.True(BackgroundMusic.sInstance.GetComponent<AudioSource>().mute);
        Assert.Equal(0, Data.GetInt("setting_music_switch", 1));
        Assert.Equal(1, Sent(4105)[^1].arg1);

        // A reply whose version_number is 10 yields the NO UPDATE dialog, and its positive button
        // closes it.
        Home.HandleMessage(HostMessage(4107, 1, 10, "{\"version_number\":10,\"version_name\":\"1.0\"}"));
        GeneralDialog noUpdate = Shown<GeneralDialog>();
        Assert.Equal("NO UPDATE", noUpdate.m_Title.Text);
        Frames(1);
        Click(noUpdate, "NO UPDATE_PositiveButton");
        Frames(1);
        Assert.Null(Shown<GeneralDialog>());

        string newer = "{\"version_number\":11,\"version_name\":\"1.1\",\"detail\":\"Faster hens\",\"url\":\"http://up\"}";
        // A reply with version 11 opens UpdateDialog with the detail text and stores
        // update_tip_time. Its positive button sends the url as the extra of one 4106.
        Home.HandleMessage(HostMessage(4107, 0, 10, newer));
        Frames(1);
        UpdateDialog update = Shown<UpdateDialog>();
        Assert.Equal("Faster hens", update.GetComponent<TypogenicTextHolder2D>().text.Text);
        Assert.True(Data.HasKey("update_tip_time"));
        Click(update, "PositiveButton");
        Assert.Equal("http://up", Assert.Single(Sent(4106)).extra);

        Frames(1);
        // With update_tip_time stored, the same reply a frame later opens no UpdateDialog.
        Home.HandleMessage(HostMessage(4107, 0, 10, newer));
        Assert.Null(Shown<UpdateDialog>());
    }
}
