/*
 * Keeps the music, sound, help-control and start-video settings, stored as version-tagged
 * key=value lines in settings.dat. Every public getter and setter first loads the file lazily
 * through EnsureInit, and SetStartVideoPlayed, EraseData and SetLatestHelpControl write the whole
 * file back through Save.
 */
using UnityEngine;
public class GameSettingManager : MonoBehaviour {
	public GameLevelManager gameLevelManager;
    private bool isMusicEnabled = true;
    private bool isSfxEnabled = true;
	private string latestHelpControl = "normal";
    private bool isHelpControlNeeded = true;
    private bool isStartVideoPlayed = false;


    public void SetStartVideoPlayed(bool enable)
    {
        EnsureInit();
        isStartVideoPlayed = enable;
        Save();
    }


    public bool IsStartVideoPlayed()
    {
        EnsureInit();
        return isStartVideoPlayed;
    }

    public void EraseData()
    {
        // Resets help and start-video state; music and sound settings are kept.
        EnsureInit();
        latestHelpControl = "normal";
        isHelpControlNeeded = true;
        isStartVideoPlayed = false;
        Save();
    }
	public void SetLatestHelpControl(string help) {
		// Null or empty hints are ignored and leave the stored hint unchanged.
		if (help == null || help.Length == 0) {
			return;
		}
		EnsureInit();
		latestHelpControl = help;
		isHelpControlNeeded = true;
		Save ();
	}
	public string GetLatestHelpControl() {
        EnsureInit();
        return latestHelpControl;
    }
	public void TurnOffHelpControl() {
        EnsureInit();
        // Changes memory only; the file keeps the old value until the next Save.
        isHelpControlNeeded = false;
    }

    public bool IsHelpControlNeeded() {
        EnsureInit();
        return isHelpControlNeeded;
    }

    public void Save() {
        // Writes every field with the version line first, since Load rejects any file that does
        // not start with it; bools are written as True or False.
        string[] lines = {
            "version=1.0f",
			"music=" + isMusicEnabled,
			"sfx=" + isSfxEnabled,
			"latest_help_control=" +  latestHelpControl,
            "help_control_needed=" + isHelpControlNeeded,
            "start_video_played=" + isStartVideoPlayed
        };
		string path = Utils.GetiPhoneDocumentsPath() + "settings.dat";
        Utils.SaveTextLinesToFile(path, lines);
    }

	private bool loaded = false;
	/// <summary>
	/// Defaults the hint from unlocked abilities, double jump first, then lets Load overwrite it
	/// with any saved value.
	/// </summary>
	private void EnsureInit() {
		if (!loaded) {
			if( gameLevelManager != null) {
				if (gameLevelManager.IsAbilityDoubleJumpEnabled()){
					latestHelpControl = "doublejump";
				}
				else if (gameLevelManager.IsAbilitySpeedUpEnabled()){
					latestHelpControl = "speedup";
				}			
			}
			Load ();
			loaded = true;
		}
	}
	private bool Load() {
		string path = Utils.GetiPhoneDocumentsPath() + "settings.dat";
		string[] lines = Utils.LoadTextLinesFromFile(path);
        if (lines ==  null || lines.Length == 0) {
            return false;
        }
        string line = lines[0];
        if (!line.StartsWith("version=")) {
            return false;
        }
        string version = line.Substring(8, line.Length - 8);
        // Only version 1.0f is read; any other file, or a missing one, keeps the defaults.
        if (version != "1.0f") {
            return false;
        }
        for (int i = 1; i < lines.Length; i++) {
            line = lines[i];
			if (line.StartsWith("music=")) {
				// Each substring offset equals its key's length, e.g. 20 for latest_help_control=,
				// and values compare to true ignoring case.
				string value = line.Substring(6, line.Length - 6);
				isMusicEnabled = string.Compare(value, "true", true) == 0;
			}
			else if (line.StartsWith("sfx=")) {
				string value = line.Substring(4, line.Length - 4);
				isSfxEnabled = string.Compare(value, "true", true) == 0;
			}
			else if (line.StartsWith("latest_help_control=")) {
				string help = line.Substring(20, line.Length - 20);
				latestHelpControl = help;
			}
            else if (line.StartsWith("help_control_needed=")) {
                string value = line.Substring(20, line.Length - 20);
                isHelpControlNeeded = string.Compare(value, "true", true) == 0;
            }
            else if (line.StartsWith("start_video_played=")) {
                string value = line.Substring(19, line.Length - 19);
                isStartVideoPlayed = string.Compare(value, "true", true)== 0;
            }
        }
		
        return true;
	}
}
