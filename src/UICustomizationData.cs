using UnityEngine;

/// <summary>How items of one rarity are coloured in the interface.</summary>
public class UICustomizationData
{
    public Color TitleTextColor { get; private set; }
    public Color LeftCornerColor { get; private set; }

    public UICustomizationData(Color titleTextColor, Color leftCornerColor)
    {
        TitleTextColor = titleTextColor;
        LeftCornerColor = leftCornerColor;
    }
}
