/*
 * Shows the box's localized title with an empty item list, then fills the list when ShowItems gets
 * the box contents, as type and amount pairs such as MONEY 500. From records whether the box came
 * from the shop or the golden shot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The page that opens a box and shows what it held.</summary>
public class UIOpenBoxPage : UIPage
{
    public enum FromPrizeSituation
    {
        Shop,
        GoldenShot
    }

    [SerializeField] Text tfTitle;
    [SerializeField] Text tfItems;

    public FromPrizeSituation From { get; private set; }

    public void Setup(BoxCategory category, FromPrizeSituation from)
    {
        From = from;
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("box_prize_" + category);
        tfItems.text = string.Empty;
    }

    public void ShowItems(List<golf.user_info_update> items)
    {
        tfItems.text = string.Join(", ", items.Select(i => i.type + " " + i.delta_amount));
    }

    public void Signal_OnCloseRelease()
    {
        UIManager.Instance.Hide<UIOpenBoxPage>();
    }
}
