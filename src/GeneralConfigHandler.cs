/*
 * Holds configuration strings by key and reads them as typed values. Each getter falls back to its
 * default when the key is missing or its text does not parse.
 */
using System;
using System.Collections.Generic;

/// <summary>General configuration values by key; A/B-tested flags are plain values here.</summary>
public class GeneralConfigHandler
{
    public Dictionary<string, string> Values { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// "12" gives 12, while "12.5", "" or a missing key give defaultValue.
    /// </summary>
    public int GetIntValue(string key, int defaultValue)
    {
        string value;
        int result;
        return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
    }

    /// <summary>
    /// bool.TryParse accepts "true" or "false" in any letter case; anything else gives
    /// defaultValue.
    /// </summary>
    public bool GetBoolAbTestedValue(string key, bool defaultValue)
    {
        string value;
        bool result;
        return Values.TryGetValue(key, out value) && bool.TryParse(value, out result) ? result : defaultValue;
    }

    /// <summary>
    /// A missing or empty value gives an empty array. Otherwise "3,5,8" with ',' gives {3, 5, 8},
    /// and a part that is not a whole number makes int.Parse throw.
    /// </summary>
    public int[] GetIntArray(string key, char separator)
    {
        string value;
        if (!Values.TryGetValue(key, out value) || value.Length == 0)
        {
            return new int[0];
        }
        return Array.ConvertAll(value.Split(separator), int.Parse);
    }
}
