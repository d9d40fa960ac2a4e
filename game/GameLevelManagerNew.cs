/*
 * Builds and saves the static table of per-level records. Load creates one GameLevelInfo per
 * configured level, combining difficulty data from PlatformPatternManager with progress read from
 * GameData arrays indexed by level. SaveGameLevel writes a record back to the same slots. The
 * table is shared by every caller of GetGameLevelInfos and GetNextGameLevel, so both need Load to
 * have run first. GoldenFingerSetLevel rewrites progress in bulk so that every level up to a
 * chosen one is open.
 */
using UnityEngine;

/// <summary>
/// Per-level record. A level's index in the table equals its level field, which SaveGameLevel uses
/// as the storage slot.
/// </summary>
public class GameLevelInfo {
    public GameDifficulty difficulty;
    public int level;
    public GameLevelStatus status;
    public int completeCount;
    public long completeAtServerTime;
    public int targetScore;
    /// <summary>
    /// Stays -1 until Load copies excellentTime from the level difficulty.
    /// </summary>
    public int targetTime = -1;
    public int chestLevelWaitHours;

    // For normal levels.
    public int curStar;     // inscreasing during gaming
    public int achieveStar; // calculated when gamewin.

    // For astronaut levels.
    public int bestScore;

    // For ninja levels.
    public float levelBestTime;

    // For survival/street levels.
    public int checkPoint = GameConstants.KSurvivalCheckPointLength;
    public bool rewardGem;
    public int addRocket;
    public int obtainedCoins;
    public int checkPointComplete;

    // For matchby levels.
    public int bestMatchScore = -1;

    // For maze levels.
    public bool newBestScoreFlag;

    // For zen levels.
    public int completeScore;

    // common
    public float levelCompleteTime;
    public bool newLevelBestTimeFlag;

    // For net.
    public CountDownTimer countDownTimer;

    // Clear
    public void ClearBestMatch() {
        // -1 is the cleared value, the same one a new record starts with.
        bestMatchScore = -1;
    }

    public void RenewMatch() {
        // Restores the starting checkpoint value and zeroes the checkpoint progress for a new run.
        checkPoint = GameConstants.KSurvivalCheckPointLength;
        checkPointComplete = 0;
    }

    public void ClearNewBestScoreFlag() {
        newBestScoreFlag = false;
    }
};

public class GameLevelManagerNew {
    /// <summary>
    /// Number of levels per chapter; GetGameDifficulty steps the difficulty up once per chapter.
    /// </summary>
    private static int CHAPTER_LEVELS = 24;

    private static bool sLoad = false;
    private static GameLevelInfo[] sGameLevelInfos = null;

    static private GameDifficulty GetGameDifficulty(int levelIndex) {
        // Integer division picks the chapter, which is then capped at VeryDifficult. For example,
        // index 50 gives 50 / 24 = 2, and any chapter beyond VeryDifficult keeps that cap.
        return (GameDifficulty)(Mathf.Min(levelIndex / CHAPTER_LEVELS, (int)GameDifficulty.VeryDifficult));
    }

    public static void Load() {
        // Later calls return at once. sLoad is never cleared, so the table is not rebuilt and
        // GameData changes made afterwards are not reread here.
        if (sLoad)
            return;

        sLoad = true;

        ///////////////////////////////////////////////////////////////////
        // Reset all game levels state
        PlatformPatternManager.Load();
        LevelConfigManager.Load();
        // The table size follows the level config count, and each saved array is read at the same
        // index as its level.
        int count = LevelConfigManager.GetLevelCount();
        LevelConfig[] levelConfigs = LevelConfigManager.GetLevelConfigs();

        GameData gd = GameData.GetInstance();

        sGameLevelInfos = new GameLevelInfo[count];
        int totalStars = 0;
        // Load each level info when all platforms are read.
        for (int i = 0; i < count; i++) {
            // initialize the detail difficulty for i-th game level
            GameLevelInfo levelInfo = new GameLevelInfo();
            levelInfo.difficulty = GetGameDifficulty(i);
            levelInfo.level = i;

            LevelDifficulty curDifficulty = PlatformPatternManager.GetLevelDifficulty(i);
            levelInfo.targetScore = curDifficulty.targetLength;
            levelInfo.targetTime = curDifficulty.excellentTime;
            levelInfo.chestLevelWaitHours = curDifficulty.chestLevelWaitHours;

            // Load game level states
            levelInfo.bestScore = gd.GetIntInArray(GameDataDef.KEY_LEVEL_BEST_SCORES, i);
            levelInfo.levelBestTime = gd.GetFloatInArray(GameDataDef.KEY_LEVEL_BEST_TIME, i);
            levelInfo.achieveStar = gd.GetIntInArray(GameDataDef.KEY_LEVEL_ACHIEVE_STARS, i);
            // Status is stored as its int value and cast back.
            levelInfo.status = (GameLevelStatus)gd.GetIntInArray(GameDataDef.KEY_LEVEL_STATUS, i);
            levelInfo.completeAtServerTime = gd.GetLongInArray(GameDataDef.KEY_LEVEL_COMPLETE_AT_SERVER_TIME, i);

            // Stars are summed over every level and stored as a single total after the loop.
            totalStars += levelInfo.achieveStar;

            // Level 0 is never left Locked in memory, so a first level is always playable. This
            // change is not written back here.
            if (i == 0 && levelInfo.status == GameLevelStatus.Locked) {
                levelInfo.status = GameLevelStatus.NotComplete;
            }

            sGameLevelInfos[i] = levelInfo;
        }

        // Save total level stars.
        gd.SetInt(GameDataDef.KEY_LEVEL_TOTAL_STARS, totalStars);
    }

    public static void SaveGameLevel(GameLevelInfo info) {
        // Only bestScore, levelBestTime, achieveStar, status and completeAtServerTime are saved,
        // in the slot given by info.level. Counts, targets and per-mode fields such as
        // bestMatchScore stay in memory only.
        int index = info.level;

        // Save game level states.
        GameData gd = GameData.GetInstance();
        gd.SetIntInArray(GameDataDef.KEY_LEVEL_BEST_SCORES, index, info.bestScore);
        gd.SetFloatInArray(GameDataDef.KEY_LEVEL_BEST_TIME, index, info.levelBestTime);
        gd.SetIntInArray(GameDataDef.KEY_LEVEL_ACHIEVE_STARS, index, info.achieveStar);
        gd.SetIntInArray(GameDataDef.KEY_LEVEL_STATUS, index, (int)info.status);
        gd.SetLongInArray(GameDataDef.KEY_LEVEL_COMPLETE_AT_SERVER_TIME, index, info.completeAtServerTime);
        gd.MaxInt(GameDataDef.KEY_LEVEL_CURRENT, index);
        // The index is recorded under KEY_LEVEL_COMPLETE only for a Complete level.
        if (info.status == GameLevelStatus.Complete)
            gd.MaxInt(GameDataDef.KEY_LEVEL_COMPLETE, index);

        // Every save also requests a rankings upload.
        RankingsManager.RequestUploadRankData();
    }

    public static GameLevelInfo GetNextGameLevel(GameLevelInfo info) {
        // A null level returns level 0. The index is clamped so that the last level returns
        // itself; for example, with 72 levels, level 71 gives 72, which is clamped back to 71.
        int nextIndex = info == null ? 0 : info.level + 1;
        nextIndex = Mathf.Min(nextIndex, sGameLevelInfos.Length - 1);

        return sGameLevelInfos[nextIndex];
    }

    public static GameLevelInfo[] GetGameLevelInfos() {
        return sGameLevelInfos;
    }

    ///////////////////////////////////////////////////////
    // For cheating
    ///////////////////////////////////////////////////////
    public static void GoldenFingerSetLevel(int level) {
        GameData gd = GameData.GetInstance();

        // First, load all levels into the memory.
        Load();

        // Second, update all level infomation in memory.
        int lastFullPlayLevel = -1;
        int totalStars = 0;
        // An out-of-range target is pulled into [0, count - 1]; for example, 500 with 72 levels
        // becomes 71.
        level = Mathf.Clamp(level, 0, sGameLevelInfos.Length - 1);
        for (int i = 0; i < sGameLevelInfos.Length; i++) {
            GameLevelInfo curInfo = sGameLevelInfos[i];

            // Worked case, target 3 with every level Locked: levels 0–2 become Complete with 3
            // stars, level 3 becomes NotComplete with 0 stars, lastFullPlayLevel ends at 2 and
            // totalStars at 9. Levels already open keep their status and stars, and count towards
            // lastFullPlayLevel only when Complete.
            if (i <= level) {
                // For level in [00, level], set them all know and completed.
                if (curInfo.status == GameLevelStatus.Locked) {
                    curInfo.status = (i < level) ? GameLevelStatus.Complete : GameLevelStatus.NotComplete;
                    curInfo.achieveStar = (i < level) ? 3 : 0;
                    if (i < level)
                        lastFullPlayLevel = Mathf.Max(lastFullPlayLevel, i);
                } else {
                    if (curInfo.status == GameLevelStatus.Complete)
                        lastFullPlayLevel = Mathf.Max(lastFullPlayLevel, i);
                }
            } else {
                // For level in [level+1, max], set them all unknow and no-completed.
                curInfo.status = GameLevelStatus.Locked;
                // Every level past the target is locked again and loses its best score and stars,
                // whatever it held before.
                curInfo.bestScore = 0;
                curInfo.achieveStar = 0;
            }

            totalStars += curInfo.achieveStar;

            // Third, update all levels in inMemory information.
            gd.SetIntInArray(GameDataDef.KEY_LEVEL_BEST_SCORES, i, curInfo.bestScore);
            // Only best score, stars and status are written per level; best time and completion
            // time are left as stored.
            gd.SetIntInArray(GameDataDef.KEY_LEVEL_ACHIEVE_STARS, i, curInfo.achieveStar);
            gd.SetIntInArray(GameDataDef.KEY_LEVEL_STATUS, i, (int)curInfo.status);
        }

        // These keys are set directly rather than raised, so they can move down as well as up.
        // lastFullPlayLevel stays -1 when no level up to the target is Complete.
        gd.SetInt(GameDataDef.KEY_LEVEL_CURRENT, level);
        gd.SetInt(GameDataDef.KEY_LEVEL_COMPLETE, lastFullPlayLevel);
        gd.SetInt(GameDataDef.KEY_LEVEL_TOTAL_STARS, totalStars);
    }
}
