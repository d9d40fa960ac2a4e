using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads list cells of the sheets: items separated by commas, each trimmed. A null or empty cell
/// gives null.
/// </summary>
public class ParseUtil
{
    private static readonly char[] SEPARATOR = { ',' };

    public static string[] ParseStringArray(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        string[] items = value.Split(SEPARATOR);
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = items[i].Trim();
        }
        return items;
    }

    /// <summary>
    /// Numbers use the invariant culture; a cell with an item that is not a number logs tag and
    /// gives null.
    /// </summary>
    public static float[] ParseFloatArray(string value, string tag)
    {
        return ParseFloatArray(value, null, null, tag);
    }

    /// <summary>
    /// An item equal to keys[k] is read as values[k], e.g. "up" as "3".
    /// </summary>
    public static float[] ParseFloatArray(string value, string[] keys, string[] values, string tag)
    {
        string[] items = ParseStringArray(value);
        if (items == null)
        {
            return null;
        }
        float[] result = new float[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            int k = keys == null ? -1 : Array.IndexOf(keys, items[i]);
            string item = k >= 0 ? values[k] : items[i];
            if (!float.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]))
            {
                Debug.LogError(tag + ": \"" + value + "\" is not a list of numbers");
                return null;
            }
        }
        return result;
    }
}
