/*
 * Prize data comes through the static Setup and is held in static fields, so this class and its
 * subclasses share it and it must be set before the popup is shown. InvokeShowStart copies the
 * data into the texts and the icon when Show runs. Collecting requests one coin sound per flyer
 * and then hides the popup.
 */
using DraviZa;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A prize popup: title, description, and an amount of coins or diamonds.</summary>
public class UIGenericPrizePopup : UIPopup
{
    [SerializeField] protected Text tfTitle;
    [SerializeField] protected Text tfDescription;
    [SerializeField] protected Text tfAmount;
    [SerializeField] protected Image currencyIcon;

    /// <summary>
    /// These fields are static, so the last Setup call applies to every instance until Setup is
    /// called again.
    /// </summary>
    protected static string title;
    protected static string description;
    protected static int amount;
    protected static bool isDiamond;
    protected static int flyersCount;
    protected static bool playSound;

    /// <summary>Set before Show: the texts, the amount, its currency, the flyers played on collect and whether a sound plays.</summary>
    public static void Setup(string title, string description, int amount, bool isDiamond, int flyersCount, bool playSound)
    {
        UIGenericPrizePopup.title = title;
        UIGenericPrizePopup.description = description;
        UIGenericPrizePopup.amount = amount;
        UIGenericPrizePopup.isDiamond = isDiamond;
        UIGenericPrizePopup.flyersCount = flyersCount;
        UIGenericPrizePopup.playSound = playSound;
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfTitle.text = title;
        tfDescription.text = description;
        tfAmount.text = amount.FormatGroupSeparator();
        currencyIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(isDiamond ? "sp_HardCurrency_1" : "sp_SoftCurrency_1");
        if (playSound)
        {
            GameAudioManager.Instance.PlaySound("menu_congratulation_panel", false);
        }
    }

    public void Signal_OnCollectRelease()
    {
        // With flyersCount 3, the coin_flyer sound is requested three times in the same frame, and
        // zero or less requests none.
        for (int i = 0; i < flyersCount; i++)
        {
            GameAudioManager.Instance.PlaySound("coin_flyer", 0.5f);
        }
        UIManager.Instance.Hide(this);
    }
}
