/*
 * Holds one row of the pattern sheet: a difficulty, an id, platform patterns and coin positions.
 * The static parsers split a flat number list into triples (type, x, y) or pairs (x, y), and they
 * pass on null when ParseUtil returns null.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using SimpleJSON;
using System;

public class PlatformPatternGroup
{
    /// <summary>
    /// Paired by index with SlopValue for ParseUtil, so the full and one-letter slope words share a
    /// value; for example, "down" and "d" both give "2".
    /// </summary>
    public static readonly string[] SlopKey = { "flat", "down", "up", "f", "d", "u" };
    public static readonly string[] SlopValue = { "1", "2", "3", "1", "2", "3" };

    public int difficulty;
    public string id;
    public DangerPlatformPattern[] patterns;
    public Vector2[] coins;

    public void Parse(JSONNode root)
    {
        difficulty = root["A"].AsInt;
        id = root["ID"];

        var tag = "difficulty_Sheet1";
        patterns = ParsePatterns(root["C"], tag);
        coins = ParseCoins(root["D"], tag);
    }

    public static DangerPlatformPattern[] ParsePatterns(string patternList, string tag)
    {
        float[] r = ParseUtil.ParseFloatArray(patternList, SlopKey, SlopValue, tag);
        if (r == null) return null;
        // Example: 6 numbers give two patterns, while 7 numbers throw.
        if (r.Length % 3 != 0)
            throw new System.Exception("\"" + patternList + "\" is not triples, length=" + r.Length);
        var dpps = new DangerPlatformPattern[r.Length / 3];
        for (int i = 0; i < dpps.Length; i++)
        {
            dpps[i] = new DangerPlatformPattern();
            // The first number of each triple is cast to PlatformType, which drops any fraction.
            dpps[i].type = (PlatformType)r[i * 3];
            dpps[i].offset = new Vector2(r[i * 3 + 1], r[i * 3 + 2]);
        }
        return dpps;
    }

    public static Vector2[] ParseCoins(string coinList, string tag)
    {
        float[] r = ParseUtil.ParseFloatArray(coinList, tag);
        if (r == null) return null;
        // Example: 4 numbers give two coin positions, while 5 numbers throw.
        if (r.Length % 2 != 0)
            throw new System.Exception("\"" + coinList + "\" is not duals, length=" + r.Length);
        var coins = new Vector2[r.Length / 2];
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i] = new Vector2(r[i * 2], r[i * 2 + 1]);
        }
        return coins;
    }
}
