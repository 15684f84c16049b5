using UnityEngine;

/// <summary>A customization item of the catalogue.</summary>
public class CustomizationItemData
{
    public int ID { get; set; }
    public CustomizationItemType Type { get; set; }
    public CustomizationItemRarity Rarity { get; set; }
    public string Tag { get; set; }
    public CustomizationModel Model { get; set; }
    public CustomizationModel OtherModel { get; set; }
}

public enum CustomizationItemRarity
{
    common,
    premium,
    vip
}

/// <summary>The kind of an item; items of one kind replace each other in a slot.</summary>
public class CustomizationItemType
{
    public const int Ball = 1;
    public const int Trail = 2;
    public const int Effect = 3;

    public int ID { get; set; }
}

/// <summary>An item's model, with the icon shown where it is equipped.</summary>
public class CustomizationModel : Object
{
    public Sprite EquipIcon { get; set; }
}
