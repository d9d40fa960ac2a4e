using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The saved game state, over PlayerPrefs; every write is saved at once. Longs are kept as text.
/// A JSON value is kept as its text under its key: GetJson and GetArray parse it once and hand out
/// the same live node, which SaveJson writes back.
/// </summary>
public class GameData
{
    private static GameData sInstance;

    private Dictionary<string, JSONNode> mJsonCache = new Dictionary<string, JSONNode>();

    public static GameData GetInstance()
    {
        if (sInstance == null)
        {
            sInstance = new GameData();
        }
        return sInstance;
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public void DeleteKey(string key)
    {
        mJsonCache.Remove(key);
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public void AddInt(string key, int delta)
    {
        SetInt(key, GetInt(key) + delta);
    }

    public void MaxInt(string key, int value)
    {
        if (!HasKey(key) || GetInt(key) < value)
        {
            SetInt(key, value);
        }
    }

    public long GetLong(string key, long defaultValue = 0)
    {
        long value;
        return long.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public void SetLong(string key, long value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void SetString(string key, string value)
    {
        mJsonCache.Remove(key);
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// An empty object when the key is missing or does not hold an object.
    /// </summary>
    public JSONClass GetJson(string key)
    {
        JSONClass json = GetNode(key) as JSONClass;
        if (json == null)
        {
            json = new JSONClass();
            mJsonCache[key] = json;
        }
        return json;
    }

    /// <summary>
    /// An empty array when the key is missing or does not hold an array.
    /// </summary>
    public JSONArray GetArray(string key)
    {
        JSONArray array = GetNode(key) as JSONArray;
        if (array == null)
        {
            array = new JSONArray();
            mJsonCache[key] = array;
        }
        return array;
    }

    public void SaveJson(string key)
    {
        JSONNode json;
        if (mJsonCache.TryGetValue(key, out json))
        {
            PlayerPrefs.SetString(key, json.ToString());
            PlayerPrefs.Save();
        }
    }

    public int GetIntInArray(string key, int index)
    {
        return GetArray(key)[index].AsInt;
    }

    public void SetIntInArray(string key, int index, int value)
    {
        PadArray(key, index)[index].AsInt = value;
        SaveJson(key);
    }

    public long GetLongInArray(string key, int index)
    {
        return GetArray(key)[index].AsLong;
    }

    public void SetLongInArray(string key, int index, long value)
    {
        PadArray(key, index)[index].AsLong = value;
        SaveJson(key);
    }

    public float GetFloatInArray(string key, int index)
    {
        return GetArray(key)[index].AsFloat;
    }

    public void SetFloatInArray(string key, int index, float value)
    {
        PadArray(key, index)[index].AsFloat = value;
        SaveJson(key);
    }

    public string GetStringInArray(string key, int index)
    {
        return GetArray(key)[index];
    }

    public void SetStringInArray(string key, int index, string value)
    {
        PadArray(key, index)[index] = value;
        SaveJson(key);
    }

    private JSONNode GetNode(string key)
    {
        JSONNode json;
        if (!mJsonCache.TryGetValue(key, out json))
        {
            if (HasKey(key))
            {
                json = JSON.Parse(GetString(key));
            }
            mJsonCache[key] = json;
        }
        return json;
    }

    /// <summary>
    /// Fills the array with nulls (read as 0 or null) up to index.
    /// </summary>
    private JSONArray PadArray(string key, int index)
    {
        JSONArray array = GetArray(key);
        while (array.Count < index)
        {
            array[array.Count] = null;
        }
        return array;
    }
}
