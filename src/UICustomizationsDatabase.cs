/*
 * Loads the rarity colours once, in the constructor, from the items text asset. Each property of
 * its rarities object becomes an entry keyed by the property name.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>Colours per item rarity, read from Resources/items.</summary>
public class UICustomizationsDatabase
{
    readonly Dictionary<string, UICustomizationData> entries = new Dictionary<string, UICustomizationData>();

    public UICustomizationsDatabase()
    {
        JsonElement rarities = JsonDocument.Parse(Resources.Load<TextAsset>("items").text).RootElement.GetProperty("rarities");
        foreach (JsonProperty rarity in rarities.EnumerateObject())
        {
            entries[rarity.Name] = new UICustomizationData(ReadColor(rarity.Value.GetProperty("title")), ReadColor(rarity.Value.GetProperty("corner")));
        }
    }

    static Color ReadColor(JsonElement rgba)
    {
        // Each colour is a JSON array read as red, green, blue and alpha, for example [1, 0.5, 0,
        // 1].
        return new Color(rgba[0].GetSingle(), rgba[1].GetSingle(), rgba[2].GetSingle(), rgba[3].GetSingle());
    }

    public T Get<T>(string key) where T : UICustomizationData
    {
        // An unknown key throws KeyNotFoundException rather than returning null.
        return (T)entries[key];
    }
}
