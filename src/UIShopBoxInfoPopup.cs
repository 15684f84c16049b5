/*
 * Info popup for a shop box, showing its art, description, card contents, price and category
 * effects. The static Setup stores the product before the popup is shown, because InvokeShowStart
 * reads currentProduct to look up the box configuration. Awake records where the premium and VIP
 * card panels sit, so each show can place both there or centre the single panel in use. Buying
 * hides the popup and hands the product to the shop popup. The end of the hide destroys the card
 * entries and restarts shop particles.
 */
using DraviZa;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

public class UIShopBoxInfoPopup : UIPopup
{
    /// <summary>
    /// Static, so it can be set before the popup exists or is shown. Each show reads it, as does a
    /// buy.
    /// </summary>
    public static ProductData currentProduct { get; private set; }

    [SerializeField] private UIBoxCardsInfoItem premiumCards;
    [SerializeField] private UIBoxCardsInfoItem vipCards;

    [SerializeField] private Text tfTitle;
    [SerializeField] private Text tfDescr;
    [SerializeField] private Text tfCost;
    [SerializeField] private Image currencyIcon;

    [SerializeField] private Image imgProductIcon;

    [SerializeField] private GameObject FxBack_Common;
    [SerializeField] private GameObject FxBack_Rare;
    [SerializeField] private GameObject FxBack_Vip;

    [SerializeField] private GameObject FxFront_Common;
    [SerializeField] private GameObject FxFront_Rare;
    [SerializeField] private GameObject FxFront_Vip;

    [SerializeField] private GameObject Rays_Common;
    [SerializeField] private GameObject Rays_Rare;
    [SerializeField] private GameObject Rays_Vip;

    /// <summary>
    /// Layout positions of the two card panels, captured once in Awake.
    /// </summary>
    private Vector3 premiumPosition;
    private Vector3 vipPosition;
    /// <summary>
    /// Blocks a second buy while the popup is still on screen. Each show resets it.
    /// </summary>
    private bool sendOpenRequest;

    public static void Setup(ProductData data)
    {
        currentProduct = data;
    }

    protected void OnBackButtonAction()
    {
        Signal_OnCloseRelease();
    }

    public void Signal_OnCloseRelease()
    {
        if (IsAnimating)
        {
            return;
        }

        UIManager.Instance.Hide<UIShopBoxInfoPopup>();
    }

    public void Signal_OnBuyRelease()
    {
        if (IsAnimating)
        {
            return;
        }

        // Set before hiding, so a repeated press during the hide does nothing.
        if(sendOpenRequest) return;
        sendOpenRequest = true;
        UIManager.Instance.Hide<UIShopBoxInfoPopup>();

        // Passes on the product stored by Setup.
        UIManager.Instance.Get<UIShopPopup>().OnBoxBought(currentProduct);
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        // Re-arms buying for this showing.
        sendOpenRequest = false;

        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop);

        BoxConfig boxConfig = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig(currentProduct.ProductId);
        // Icon and title come from this switch. The description key below is built from the
        // category name for every category.
        switch (boxConfig.Category)
        {
            case BoxCategory.common:
                imgProductIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxCommon");
                tfTitle.text = LocalizationManager.Instance.GetLocaleString("shop_common_box");
                break;
            case BoxCategory.premium:
                imgProductIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxPremium");
                tfTitle.text = LocalizationManager.Instance.GetLocaleString("shop_premium_box");
                break;
            case BoxCategory.vip:
                imgProductIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxVip");
                tfTitle.text = LocalizationManager.Instance.GetLocaleString("shop_vip_box");
                break;
        }

        // The enum name forms the key. For example, premium gives "bag_shop_desc_premium".
        tfDescr.text = LocalizationManager.Instance.GetLocaleString("bag_shop_desc_" + boxConfig.Category.ToString());

        if (boxConfig.PremiumCards > 0)
        {
            // The second argument is false for the premium panel and true for the VIP panel.
            premiumCards.Setup(boxConfig,false);
        }
        
        if (boxConfig.VipCards > 0)
        {
            vipCards.Setup(boxConfig,true);
        }

        // With both card kinds present, each panel goes back to its position saved in Awake.
        if (boxConfig.PremiumCards > 0 && boxConfig.VipCards > 0)
        {
            premiumCards.gameObject.SetActive(true);
            vipCards.gameObject.SetActive(true);

            premiumCards.transform.localPosition = premiumPosition;
            vipCards.transform.localPosition = vipPosition;
        }
        else
        {
            if (boxConfig.PremiumCards > 0)
            {
                premiumCards.gameObject.SetActive(true);
                vipCards.gameObject.SetActive(false);

                // A single panel goes to the midpoint of the two saved positions. For example, x
                // of -200 and 200 gives 0.
                premiumCards.transform.localPosition = (premiumPosition + vipPosition) * 0.5f;
            }

            if (boxConfig.VipCards > 0)
            {
                premiumCards.gameObject.SetActive(false);
                vipCards.gameObject.SetActive(true);

                vipCards.transform.localPosition = (premiumPosition + vipPosition) * 0.5f;
            }
        }
        
        // The price is formatted with group separators.
        tfCost.text = StringUtils.FormatGroupSeparator(currentProduct.PurchasePrice);
        
        // Currency "matrix" hides the icon. "cash" uses the hard-currency sprite, and any other
        // currency uses the soft one.
        bool showIcon = currentProduct.PurchaseCurrency != "matrix";
        if (showIcon)
        {
            currencyIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(currentProduct.PurchaseCurrency == "cash" ? "sp_HardCurrency_1" : "sp_SoftCurrency_1");
        }
        currencyIcon.gameObject.SetActive(showIcon);

        // Timed categories share the effects of their base category. For example, timedVip turns
        // on the VIP back, front and ray objects.
        FxBack_Common.SetActive(boxConfig.Category == BoxCategory.common || boxConfig.Category == BoxCategory.timedCommon);
        FxBack_Rare.SetActive(boxConfig.Category == BoxCategory.premium || boxConfig.Category == BoxCategory.timedPremium);
        FxBack_Vip.SetActive(boxConfig.Category == BoxCategory.vip || boxConfig.Category == BoxCategory.timedVip);

        FxFront_Common.SetActive(boxConfig.Category == BoxCategory.common || boxConfig.Category == BoxCategory.timedCommon);
        FxFront_Rare.SetActive(boxConfig.Category == BoxCategory.premium || boxConfig.Category == BoxCategory.timedPremium);
        FxFront_Vip.SetActive(boxConfig.Category == BoxCategory.vip || boxConfig.Category == BoxCategory.timedVip);

        Rays_Common.SetActive(boxConfig.Category == BoxCategory.common || boxConfig.Category == BoxCategory.timedCommon);
        Rays_Rare.SetActive(boxConfig.Category == BoxCategory.premium || boxConfig.Category == BoxCategory.timedPremium);
        Rays_Vip.SetActive(boxConfig.Category == BoxCategory.vip || boxConfig.Category == BoxCategory.timedVip);
    }

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();
    }

    protected override void InvokeHideEnd()
    {
        // Card entries are destroyed before the base hide step runs.
        premiumCards.DestroyCards();
        vipCards.DestroyCards();

        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);

        base.InvokeHideEnd();
    }

    protected override void Awake()
    {
        base.Awake();

        // Captured before any show moves the panels, so these stay the layout's own positions.
        premiumPosition = premiumCards.transform.localPosition;
        vipPosition = vipCards.transform.localPosition;
    }
}
