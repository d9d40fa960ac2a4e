/*
 * Holds one level's difficulty rules, read from a sheet row, and turns them into a random list of
 * per-group difficulties. Parse fills the ranges. DP builds a shared static feasibility table
 * once. ResolveSum uses that table to pick values that hit a chosen total.
 * GenerateRandomDifficulties picks the count and the total, and TestAll checks every count and
 * total in range. DP must run before those last two, or F is still null.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using SimpleJSON;
using System;

public class LevelDifficulty
{
    private const int MAX_DIFFICULTY = 10;
    public const int MAX_DIFFICULTY_ITEM_COUNT = 13;
    private const int MAX_DIFFICULTY_SUM = MAX_DIFFICULTY_ITEM_COUNT * MAX_DIFFICULTY;

    public string id;
    public int minCount;
    public int maxCount;
    public int minDifficulty;
    public int maxDifficulty;
    public float minAverageDifficulty;
    public float maxAverageDifficulty;
    public int excellentTime;
    public int excellentGemBonus;
    public string chestBonus;
    public int targetLength;
    public int chestLevelWaitHours;
    public string upgradeTipChicken;

    /// <summary>
    /// F[d, n, s] is true when n values, each from 1 to d, can sum to s; it is shared by all
    /// instances and written only by DP.
    /// </summary>
    private static bool[,,] F;

    public void Parse(JSONNode root, LevelDifficulty lastItem)
    {
        string tag = "difficulty_Sheet2";
        bool badFormat = false;

        id = root["ID"];
        minCount = root["B"].AsInt;
        maxCount = root["C"].AsInt;
        badFormat |= minCount > maxCount;

        minDifficulty = root["D"].AsInt;
        // A blank or non-positive cell inherits the previous row's value; for the first row the
        // clamp below makes it 1.
        if (minDifficulty <= 0 && lastItem != null)
            minDifficulty = lastItem.minDifficulty;
        minDifficulty = Mathf.Max(minDifficulty, 1);

        maxDifficulty = root["F"].AsInt;
        if (maxDifficulty <= 0 && lastItem != null)
            maxDifficulty = lastItem.maxDifficulty;
        maxDifficulty = Mathf.Max(maxDifficulty, 1);

        badFormat |= minDifficulty > maxDifficulty;

        // Column E holds either one fixed average or a min and a max; any other length marks the
        // row bad.
        var averageArray = ParseUtil.ParseFloatArray(root["E"], tag);
        if (averageArray.Length == 1)
            minAverageDifficulty = maxAverageDifficulty = averageArray[0];
        else if (averageArray.Length == 2)
        {
            minAverageDifficulty = averageArray[0];
            maxAverageDifficulty = averageArray[1];
            badFormat |= minAverageDifficulty > maxAverageDifficulty;
        }
        else
            badFormat = true;

        // One throw covers every check above, and its message includes the raw row.
        if (badFormat)
            throw new System.Exception("LevelDifficulty.Parse: invalid difficulty, id=" + id + " root=" + root);

        excellentTime = root["G"].AsInt;
        excellentGemBonus = root["H"].AsInt;
        chestBonus = root["I"];
        targetLength = root["J"].AsInt;
        chestLevelWaitHours = root["K"].AsInt;
        upgradeTipChicken = root["L"];
    }

    public static void DP()
    {
        if (F != null)
            return;
        F = new bool[MAX_DIFFICULTY + 1, MAX_DIFFICULTY_ITEM_COUNT + 1, MAX_DIFFICULTY_SUM + 1];
        F[0, 0, 0] = true;
        for (int d = 1; d <= MAX_DIFFICULTY; d++)
        {
            for (int n = 0; n <= MAX_DIFFICULTY_ITEM_COUNT; n++)
            {
                for (int sum = 0; sum <= MAX_DIFFICULTY_SUM; sum++)
                {
                    // Copying layer d-1 covers the totals that use no value equal to d.
                    F[d, n, sum] = F[d - 1, n, sum];
                }
            }
            for (int n = 1; n <= MAX_DIFFICULTY_ITEM_COUNT; n++)
            {
                for (int sum = d; sum <= MAX_DIFFICULTY_SUM; sum++)
                {
                    // Adds one more d to a set of n-1 values; because n is scanned upward, d can
                    // be reused any number of times.
                    F[d, n, sum] |= F[d, n - 1, sum - d];
                }
            }
        }
    }

    private static int ResolveSum(int sum, int itemCount, int minDifficulty, int maxDifficulty, int[] res)
    {
        // Totals outside [min*count, max*count] can't be met; for example, 4 items in 3..7 need a
        // total from 12 to 28.
        if (minDifficulty * itemCount > sum || maxDifficulty * itemCount < sum)
            return 0;

        int resolveItem = 0;
        // Shifts the range to start at 1 so F applies: min 3, max 7, 4 items and sum 20 become the
        // range 1..5 and sum 12 (20 - 2*4).
        int minus = minDifficulty - 1;
        minDifficulty -= minus;
        maxDifficulty -= minus;
        sum -= minus * itemCount;

        if (!F[maxDifficulty, itemCount, sum])
            return 0;
        // Each pass fixes one item and takes only a value that leaves a feasible total for the
        // remaining n-1 items, so once the check above passes the walk never dead-ends.
        for (int n = itemCount; n > 0 && sum > 0; n--)
        {
            // start random
            int d = Random.Range(minDifficulty, maxDifficulty + 1);
            // The scan starts at a random value and wraps from max back to min, so picks vary but
            // each value is tried at most once.
            for (int i = minDifficulty; i <= maxDifficulty; i++)
            {
                if (sum >= d && F[maxDifficulty, n - 1, sum - d])
                {
                    res[resolveItem++] = d + minus;
                    sum -= d;
                    break;
                }
                if (++d > maxDifficulty)
                    d = minDifficulty;
            }
        }
        // Returns the item count on success and 0 on failure; res holds the shifted-back values in
        // pick order.
        return sum == 0 && resolveItem == itemCount ? itemCount : 0;
    }

    public int GenerateRandomDifficulties(int[] res)
    {
        // Example: a count of 5 with averages 2.3 and 2.9 gives minSum ceil(11.5)=12 and maxSum
        // floor(14.5)=14.
        int itemCount = Random.Range(minCount, maxCount + 1);
        int minSum = Mathf.CeilToInt(minAverageDifficulty * itemCount);
        int maxSum = Mathf.FloorToInt(maxAverageDifficulty * itemCount);
        // If the average range holds no whole total, e.g. count 2 with 2.3..2.4 giving 5 and 4,
        // the total is pinned to minSum.
        maxSum = Mathf.Max(minSum, maxSum);
        int sum = Random.Range(minSum, maxSum + 1);
        return ResolveSum(sum, itemCount, minDifficulty, maxDifficulty, res);
    }

    /// <summary>
    /// Resolves every count and total that GenerateRandomDifficulties could choose and throws at
    /// the first failure; res must hold at least maxCount items.
    /// </summary>
    public void TestAll(int[] res)
    {
        for (int itemCount = minCount; itemCount <= maxCount; itemCount++)
        {
            int minSum = Mathf.CeilToInt(minAverageDifficulty * itemCount);
            int maxSum = Mathf.FloorToInt(maxAverageDifficulty * itemCount);
            maxSum = Mathf.Max(minSum, maxSum);
            for (int sum = minSum; sum <= maxSum; sum++)
            {
                if (itemCount != ResolveSum(sum, itemCount, minDifficulty, maxDifficulty, res))
                    throw new System.Exception("LevelDifficulty.TestAll: failed id=" + id + " count=" + itemCount + " sum=" + sum);
            }
        }
    }
}
