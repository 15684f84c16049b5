/*
 * Loads a flat JSON object of key-to-text pairs in Awake and serves localized strings by key. A
 * missing key is not an error: the key itself is returned as the text.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Localized texts by key, read from Resources/localization.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager Instance { get; private set; }

    Dictionary<string, string> texts = new Dictionary<string, string>();

    void Awake()
    {
        Instance = this;
        // The parsed file replaces the whole table, so it must be one JSON object whose values are
        // all strings.
        texts = JsonSerializer.Deserialize<Dictionary<string, string>>(Resources.Load<TextAsset>("localization").text);
    }

    public StringLocalization GetLocaleString(string key)
    {
        string text;
        // For a key with no entry, the returned StringLocalization holds the key itself, such as
        // "network_error_text".
        return new StringLocalization(texts.TryGetValue(key, out text) ? text : key);
    }
}
