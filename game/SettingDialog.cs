/*
 * Settings dialog. Start reads the sound and music flags, which default to on, and draws their
 * toggles. A click on a toggle flips its flag, applies it to Utils, updates the toggle and saves
 * it as 1 or 0. CheckUpdate asks the host for an update check with first argument 1. Home's
 * automatic check sends 0.
 */
using UnityEngine;
using SimpleJSON;

public class SettingDialog : AbstractDialog
{
    private GameData gameData ;

    private Transform sound;
    private Transform music;
    private bool soundSwitch = true;
    private bool musicSwitch = true;

    /// <summary>
    /// Runs before Start, so gameData is ready when InitSetting reads from it.
    /// </summary>
    private void Awake()
    {
        gameData = GameData.GetInstance();
    }
    
    public override void Start()
    {
        base.Start();
        InitSetting();
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "SoundToggleButton":
                soundSwitch = !soundSwitch;
                Utils.isSfxEnabled = soundSwitch;
                changeToggleButtonUi(sound.transform.GetChild(2), soundSwitch);
                gameData.SetInt(GameDataDef.SETTING_SOUND, soundSwitch ? 1 : 0);
                break;
            case "MusicToggleButton":
                musicSwitch = !musicSwitch;
                Utils.isBgMusicEnabled = musicSwitch;
                // Music also needs BackgroundMusic to apply the new flag at once. Sound only sets
                // the flag.
                BackgroundMusic.sInstance.ApplyMusicSetting();
                changeToggleButtonUi(music.transform.GetChild(2), musicSwitch);
                gameData.SetInt(GameDataDef.SETTING_MUSIC, musicSwitch ? 1 : 0);
                break;
            case "SettingCloseButton":
                Dismiss();
                break;
            case "ConnectFacebook":
                break;
            case "CheckUpdate":
                AppUtils.SendHostMessage((int) HostMessageCode.CHECK_UPDATE, 1, 0);
                break;  
            case "AboutUs":
                break;
        }
    }

    private void InitSetting()
    {
        
        // The toggle is child 2 of each option row. This Start lookup must run before any toggle
        // click uses sound or music.
        sound = this.transform.Find("body/Options/Sound");
        music = this.transform.Find("body/Options/Music");
        soundSwitch = gameData.GetInt(GameDataDef.SETTING_SOUND, 1) != 0;
        musicSwitch = gameData.GetInt(GameDataDef.SETTING_MUSIC, 1) != 0;
        changeToggleButtonUi(sound.GetChild(2), soundSwitch);
        changeToggleButtonUi(music.GetChild(2), musicSwitch);
    }

    /// <summary>
    /// Child 0 is shown when the option is off and child 1 when it is on.
    /// </summary>
    private void changeToggleButtonUi(Transform toggle,bool active) {
        toggle.GetChild(0).gameObject.SetActive(!active);
        toggle.GetChild(1).gameObject.SetActive(active);
    }
}
