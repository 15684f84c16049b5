/*
 * Parses the items text asset once in Awake into an id-keyed table that GetCustomizationItem
 * reads, returning null for unknown ids. An item with an icon name also gets a model, whose equip
 * icon comes from the shared SpriteDatabase instance.
 */
using System.Collections.Generic;
using System.Text.Json;
using DraviZa;
using DALTETEC.Core;
using UnityEngine;

/// <summary>The item catalogue, read from Resources/items.</summary>
public class CharacterCustomizationManager : MonoBehaviour
{
    readonly Dictionary<int, CustomizationItemData> items = new Dictionary<int, CustomizationItemData>();

    void Awake()
    {
        // A missing "items" property, or a rarity string that is not one of the enum names, throws
        // and stops the whole load.
        JsonElement root = JsonDocument.Parse(Resources.Load<TextAsset>("items").text).RootElement;
        foreach (JsonElement item in root.GetProperty("items").EnumerateArray())
        {
            var data = new CustomizationItemData
            {
                ID = item.GetProperty("id").GetInt32(),
                Type = new CustomizationItemType { ID = item.GetProperty("type").GetInt32() },
                Rarity = System.Enum.Parse<CustomizationItemRarity>(item.GetProperty("rarity").GetString()),
                Tag = item.GetProperty("tag").GetString()
            };
            JsonElement icon;
            if (item.TryGetProperty("icon", out icon))
            {
                data.Model = new CustomizationModel { name = data.Tag, EquipIcon = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(icon.GetString()) };
            }
            // If an id repeats, the last entry in the file wins.
            items[data.ID] = data;
        }
    }

    public CustomizationItemData GetCustomizationItem(int itemId)
    {
        CustomizationItemData item;
        return items.TryGetValue(itemId, out item) ? item : null;
    }
}
