/*
 * Shows a won box's category as a localized title and an icon. Both are looked up by keys built
 * from the category name, such as box_prize_ followed by the category. Releasing the open button
 * just hides the popup.
 */
using DraviZa;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The popup of a won box; opening it hides the popup.</summary>
public class UIBoxPrizePopup : UIPopup
{
    [SerializeField] Text tfTitle;
    [SerializeField] Image boxIcon;

    public BoxCategory Category { get; private set; }

    public void SetupPopup(BoxCategory category)
    {
        Category = category;
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("box_prize_" + category);
        boxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_Box_" + category);
    }

    public void Signal_OnOpenRelease()
    {
        UIManager.Instance.Hide<UIBoxPrizePopup>();
    }
}
