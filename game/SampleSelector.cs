/*
 * Picks random samples by integer weight and parses "key:weight" strings into weight tables. Both
 * pickers draw a number from 1 to the weight total and return the first entry whose running sum
 * reaches it. Empty input gives default(T).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SampleSelector
{
    private static char[] DATA_SPLITOR = new char[] { ':' };
    
    public static T GetRandomSampleByWeight<T>(T[] sample, int[] weights)
    {
        if (sample.Length <= 0)
        {
            return default(T);
        }
        if (sample.Length == 1)
        {
            return sample[0];
        }

        int weightSum = 0;
        for (int i = 0; i < weights.Length; ++i)
        {
            weightSum += weights[i];
        }
        // The integer form of Random.Range excludes its maximum, so the draw runs from 1 to
        // weightSum.
        int rnd = UnityEngine.Random.Range(1, weightSum + 1);
        
        weightSum = 0;
        for (int i = 0; i < sample.Length; ++i )
        {
            weightSum += weights[i];
            if (weightSum >= rnd)
            {
                return sample[i];
            }
        }
        
        return default(T);
    }

    public static T GetRandomSampleByWeight<T>(Dictionary<T, int> randomDic)
    {
        if (randomDic == null || randomDic.Count <= 0)
        {
            return default(T);
        }

        int weightSum = 0;
        foreach (KeyValuePair<T, int> kvp in randomDic)
        {
            weightSum += kvp.Value;
        }
        int rnd = UnityEngine.Random.Range(1, weightSum + 1);
        
        weightSum = 0;
        foreach(KeyValuePair<T, int> kvp in randomDic)
        {
            weightSum += kvp.Value;
            if(weightSum >= rnd)
            {
                return kvp.Key;
            }
        }
        
        return default(T);
    }

    public static Dictionary<string, int> GetSampleConfig(string data)
    {
        Dictionary<string, int> config = new Dictionary<string, int>();
        
        if (data == null || data == string.Empty)
        {
            return config;
        }
        
        // Each entry is split at ':' into a key and an Int32 weight, for example "a:3" becomes key
        // "a" with weight 3. An entry without ':' throws IndexOutOfRangeException, and a repeated
        // key throws from Add.
        string[] entries = ParseUtil.ParseStringArray(data);
        for (int i = 0; i < entries.Length; i++) {
            string[] keyAndWeight = entries[i].Split(DATA_SPLITOR);
            config.Add(keyAndWeight[0],Convert.ToInt32(keyAndWeight[1]));
        }
        
        return config;
    }
}
