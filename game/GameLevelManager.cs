/*
 * Keeps the player's progress through the levels for one scene object. It uses the level array
 * loaded by GameLevelManagerNew and tracks which level is in play. When a level is completed, it
 * marks that level done, saves it and unlocks the next one. The speed-up and double-jump flags are
 * recomputed from stored progress at three points: when the level array is first fetched, when a
 * level is set, and when one is completed.
 */
using UnityEngine;

/* All game level info: include all game difficulty levels. */
public class GameLevelManager : MonoBehaviour {
    /// <summary>
    /// This is the same array object that GameLevelManagerNew holds, fetched on first use, so
    /// changes to its entries show up there too.
    /// </summary>
    GameLevelInfo[] gameLevel;
    /// <summary>
    /// This is set by SetCurGameLevel and OnStartMatch and is null until then. While it is null,
    /// IsCurLevelFinalLevel and OnCurrentLevelComplete fall back to the level at the playing index.
    /// </summary>
    GameLevelInfo curGameLevel;

    public GameLevelManager() {
    }

    private GameLevelInfo[] GetGameLevel()
    {
        if (gameLevel == null)
        {
            GameLevelManagerNew.Load();
            gameLevel = GameLevelManagerNew.GetGameLevelInfos();
            CheckCharacterAbilities();
        }

        return gameLevel;
    }

    // Get the current game level.
    public GameLevelInfo GetCurGameLevel()
    {
        if (gameLevel == null)
        {
            GetGameLevel();
        }

        // The playing index is expected to be a valid index into the loaded array.
        int i = LevelConfigManager.sPlayingLevelIndex;
        return gameLevel[i];
    }

    // Set the current game level.
    public void SetCurGameLevel(GameLevelInfo info)
    {
        curGameLevel = info;
        CheckCharacterAbilities();
        SaveGameLevel();
    }

    // Get next game level
    public GameLevelInfo GetNextGameLevel()
    {
        return GameLevelManagerNew.GetNextGameLevel(curGameLevel);
    }

    // Is final level
    public bool IsCurLevelFinalLevel()
    {
        if (curGameLevel == null)
        {
            GetGameLevel();
        }

        // With no level set yet, the current level is the one being played, as GetCurGameLevel
        // gives it.
        return (curGameLevel ?? GetCurGameLevel()).level >= GetGameLevel().Length - 1;
    }

    public void EraseData() {
    }

    public void SaveGameLevel()
    {
        if (curGameLevel != null)
        {
            GameLevelManagerNew.SaveGameLevel(curGameLevel);
        }
    }

    public void OnCurrentLevelComplete()
    {
        if (curGameLevel == null)
        {
            curGameLevel = GetCurGameLevel();
        }

        curGameLevel.status = GameLevelStatus.Complete;
        curGameLevel.completeCount++;

        long serverTime = TimeUtil.GetServiceTimestamp();
        // A zero or negative timestamp leaves the earlier completion time in place.
        if (serverTime > 0)
        {
            curGameLevel.completeAtServerTime = serverTime;
        }

        CheckCharacterAbilities();
        SaveGameLevel();

        // Get next level status.
        GameLevelInfo info = GetNextGameLevel();
        // For the final level, GetNextGameLevel returns that same level, which is now Complete, so
        // nothing more is unlocked. Otherwise a Locked successor becomes NotComplete and is saved
        // at once.
        if (info.status == GameLevelStatus.Locked)
        {
            info.status = GameLevelStatus.NotComplete;
            GameLevelManagerNew.SaveGameLevel(info);
        }
    }

    public void OnStartMatch(GameLevelInfo info)
    {
        if (curGameLevel != null)
        {
            curGameLevel.ClearNewBestScoreFlag();
        }

        SetCurGameLevel(info);
    }

    public void ClearBestMatch()
    {
        // Loads the array first if needed, then resets bestMatchScore to -1 on every level.
        for (int i = 0; i < GetGameLevel().Length; ++i)
        {
            gameLevel[i].ClearBestMatch();
        }
    }

    bool isAbilitySpeedUpEnabled;
    bool isAbilityDoubleJumpEnabled;

    public void CheckCharacterAbilities() {
        GameData gd = GameData.GetInstance();
        // The stored value is -1 when no completion has been recorded. An ability turns on once
        // the stored index reaches its level constant minus one; for example, a constant of 5
        // needs a stored index of 4 or more.
        int curCompleteLevel = gd.GetInt(GameDataDef.KEY_LEVEL_COMPLETE, -1);

        isAbilitySpeedUpEnabled = false;
        isAbilityDoubleJumpEnabled = false;
        if (curCompleteLevel >= GameConstants.KPowerUpSpeedUpLevel - 1) {
            isAbilitySpeedUpEnabled = true;
        }
        if (curCompleteLevel >= GameConstants.KPowerUpDoubleJumpLevel - 1) {
            isAbilityDoubleJumpEnabled = true;
        }
    }

    public bool IsAbilitySpeedUpEnabled() {
        return isAbilitySpeedUpEnabled;
    }

    public bool IsAbilityDoubleJumpEnabled() {
        return isAbilityDoubleJumpEnabled;
    }
}
