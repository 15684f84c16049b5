using UnityEngine;
using UnityEngine.UI;

/// <summary>The main page: the lucky-shot button, the free-coin bonus and the promo banner.</summary>
public class UIMain : UIPage
{
    public UILuckyShotButton LuckyShotButton;
    [SerializeField] Text tfFreeCoins;
    [SerializeField] GameObject PromoBanner;

    public static void OnLuckyShotUpdateResponse()
    {
        UIManager.Instance.Get<UIMain>().LuckyShotButton.UpdateTime();
    }

    /// <summary>Answers the "UpdateInterface" broadcast.</summary>
    void UpdateInterface()
    {
        StringLocalization text = LocalizationManager.Instance.GetLocaleString("freecoins_next_bonus");
        text.ReplaceTag("V", FreeCoinsDataHandler.Instance.FreeCoinsBonusAmount().ToString());
        tfFreeCoins.text = text;
    }

    /// <summary>The promotion is bought, so its banner goes.</summary>
    public void UpdatePageAfterPromoPurchase()
    {
        PromoBanner.SetActive(false);
    }
}
