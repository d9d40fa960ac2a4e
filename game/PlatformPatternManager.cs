/*
 * Loads both difficulty sheets once and builds random danger-platform layouts for a level. Load
 * parses the pattern groups and records where each difficulty's groups end. It then parses the
 * level rows, each inheriting from the previous row, and builds the LevelDifficulty table.
 * GenerateRandomDangerPlatform calls Load itself, draws per-group difficulties, places the groups
 * along the level and copies their patterns into one flat list. GetLevelDifficulty does not call
 * Load.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using SimpleJSON;
using System;
using System.Collections.Generic;

public class PlatformPatternManager : MonoBehaviour
{
    private static bool sLoaded;
    private static PlatformPatternGroup[] sPlatformPatternGroups;
    private static LevelDifficulty[] sLevelDifficulties;

    public static string sGeneratedPlatfomrsInfo { set; get; }

    public static void Load()
    {
        if (sLoaded)
            return;
        sLoaded = true;

        JSONArray root = ResourceManager.LoadSheet("difficulty_Sheet1");
        int len = root.Count;
        sPlatformPatternGroups = new PlatformPatternGroup[len];
        int lastD = 0;
        // Setting slot 0 to -1 makes the range for difficulty 1 start at index 0.
        PatternGroupIndecies[0] = -1;
        for (int i = 0; i < len; i++)
        {
            sPlatformPatternGroups[i] = new PlatformPatternGroup();
            sPlatformPatternGroups[i].Parse(root[i]);
            // Groups must come in non-decreasing difficulty so each difficulty forms one
            // contiguous block; PatternGroupIndecies[d] ends as the last index with difficulty d.
            if (lastD > sPlatformPatternGroups[i].difficulty)
                throw new System.Exception("invalid pattern group difficulty: " + root[i]);
            lastD = sPlatformPatternGroups[i].difficulty;
            PatternGroupIndecies[lastD] = i;
        }

        JSONArray root2 = ResourceManager.LoadSheet("difficulty_Sheet2");
        len = root2.Count;
        sLevelDifficulties = new LevelDifficulty[len];
        LevelDifficulty lastItem = null;
        for (int i = 0; i < len; i++)
        {
            sLevelDifficulties[i] = new LevelDifficulty();
            // Passing the previous row lets blank difficulty cells inherit its values.
            sLevelDifficulties[i].Parse(root2[i], lastItem);
            lastItem = sLevelDifficulties[i];
        }

        LevelDifficulty.DP();
    }

    public static LevelDifficulty GetLevelDifficulty(int levelIndex)
    {
        return sLevelDifficulties[levelIndex];
    }

    private static int[] PatternGroupIndecies = new int[LevelDifficulty.MAX_DIFFICULTY_ITEM_COUNT + 1];
    public static List<DangerPlatformPattern> GenerateRandomDangerPlatform(int levelIndex, out int groupCount)
    {
        Load();

        // Reset on each call; each chosen group then appends its id and position.
        sGeneratedPlatfomrsInfo = "GeneratedPlatfomrsInfo: ";

        // Sized for the largest possible group count.
        int[] difficulties = new int[LevelDifficulty.MAX_DIFFICULTY_ITEM_COUNT];
        LevelDifficulty levelDifficulty = sLevelDifficulties[levelIndex];
        groupCount = levelDifficulty.GenerateRandomDifficulties(difficulties);
        if (groupCount <= 0)
            return null;

        float[] sortedPositionsX = new float[groupCount];
        for (int i = 0; i < groupCount; i++)
        {
            sortedPositionsX[i] = // 将排版的高度范围定制在画面高度的25%~95%
                Random.Range(0.25f, 0.95f) * levelDifficulty.targetLength;
        }
        // After sorting, group i gets the i-th smallest position, whatever its difficulty.
        Array.Sort(sortedPositionsX);

        List<DangerPlatformPattern> res = new List<DangerPlatformPattern>();
        DangerPlatformPattern groupSeparator = new DangerPlatformPattern();
        groupSeparator.type = PlatformType.None;
        for (int i = 0; i < groupCount; i++)
        {
            int difficulty = difficulties[i];
            // Example: with PatternGroupIndecies[1]=2 and [2]=5, difficulty 2 picks from indices
            // 3, 4 and 5.
            int firstGroupIndex = PatternGroupIndecies[difficulty - 1] + 1;
            int endGroupIndex = PatternGroupIndecies[difficulty] + 1;
            int groupIndex = Random.Range(firstGroupIndex, endGroupIndex);
            DangerPlatformPattern[] patterns = sPlatformPatternGroups[groupIndex].patterns;
            sGeneratedPlatfomrsInfo += sPlatformPatternGroups[groupIndex].id + "(" + sortedPositionsX[i] + "), ";
            for (int j = 0; j < patterns.Length; j++)
            {
                var p1 = patterns[j];
                // Each template is copied so that setting generatePositionX never alters the
                // shared group data.
                var p = new DangerPlatformPattern();
                p.type = p1.type;
                p.offset = p1.offset;
                // Only the group's last pattern carries its coin list.
                if (j == patterns.Length - 1)
                {
                    p.coins = sPlatformPatternGroups[groupIndex].coins;
                }
                p.generatePositionX = sortedPositionsX[i];
                res.Add(p);
            }
            // The same separator instance, of type None, ends every group in the list.
            res.Add(groupSeparator);
        }

        return res;
    }
}
