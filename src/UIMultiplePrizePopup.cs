/*
 * Shows the products a purchase granted and plays a collect sequence before closing. Setup drops
 * null entries and promotional special-card items, builds one prize row per remaining product
 * under PrizeRoot, and sizes the scroll area from the rebuilt layout. Collecting runs a coroutine
 * that lets each row play its collect step in turn, refreshes the shop, footer and main page, runs
 * the stored callback and hides the popup. The collect button's alpha doubles as a guard: showing
 * the popup sets it to 1, and starting a collect sets it to 0, so further presses are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMultiplePrizePopup : UIPopup
{
    [SerializeField]
    private Text TfTitle;
    [SerializeField]
    private CanvasGroup collectBtn;
    [SerializeField]
    private Text tfCollect;
    [SerializeField]
    private LayoutElement scrollerLayoutElement;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private CanvasGroup scrollbarCanvasGroup;
    [SerializeField]
    private Text tfYourItems;
    [SerializeField]
    private RectTransform PrizeRoot;
    [SerializeField]
    private UIPrizeItem PrizeItemPrefab;
    [SerializeField]
    private UIPrizeItem PrizeItemPrefabSizeFitter;
    /// <summary>
    /// Rows built by the last Setup. The next Setup destroys and rebuilds them, and
    /// CollectCoroutine walks them in order.
    /// </summary>
    private List<UIPrizeItem> prizeItems = new List<UIPrizeItem>();
    /// <summary>
    /// Callback passed to Setup. It runs once after collecting and is then cleared, so a later
    /// collect cannot fire it again.
    /// </summary>
    private Action action;

    private const float alphaSpeed = 5f;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        // Shop particles stay paused while this popup is up. InvokeHideEnd restarts them.
        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop);

        tfCollect.text = LocalizationManager.Instance.GetLocaleString("menu_collect");
        tfYourItems.text = LocalizationManager.Instance.GetLocaleString("purchase_completed_descr");
        TfTitle.text = LocalizationManager.Instance.GetLocaleString("promo_acquisition_title");
        // Re-arms the collect button, since Signal_OnCollectRelease refuses to start while the
        // alpha is below 1.
        collectBtn.alpha = 1f;

        GameAudioManager.Instance.PlaySound("menu_congratulation_panel", false);
        GameAudioManager.Instance.PlaySound("menu_panel", 0.5f);
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();

        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
    }

    public override void OnBackButton()
    {
        // Back goes through the same guarded collect path, so the refreshes and the callback still
        // run.
        Signal_OnCollectRelease();
    }

    public void Setup(List<golf.user_info_update> products, Action continueCallback = null)
    {
        action = continueCallback;

        // DestroyImmediate removes the old rows from PrizeRoot at once, so the forced layout
        // rebuild below measures only the new rows.
        foreach (UIPrizeItem prize in prizeItems)
        {
            DestroyImmediate(prize.gameObject);
        }
        prizeItems.Clear();

        bool cloneFirstElement = false;
        List<golf.user_info_update> prizeProducts = new List<golf.user_info_update>();

        foreach (golf.user_info_update product in products)
        {
            if (ShouldSkipItem(product))
            {
                continue;
            }
            prizeProducts.Add(product);
        }

        // A single surviving product uses the size-fitter prefab. For example, three surviving
        // products use the regular prefab three times.
        if (prizeProducts.Count == 1)
        {
            cloneFirstElement = true;
        }

        foreach (golf.user_info_update product in prizeProducts)
        {
            if (ShouldSkipItem(product))
            {
                continue;
            }
            UIPrizeItem item;
            if (cloneFirstElement)
            {
                item = Instantiate(PrizeItemPrefabSizeFitter, PrizeRoot, false);
            }
            else
            {
                item = Instantiate(PrizeItemPrefab, PrizeRoot, false);
            }
            item.Setup(product);
            prizeItems.Add(item);
        }

        // Forces the layout now, so that sizeDelta already reflects the new rows in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(PrizeRoot);
        // The viewport is capped at 640. Content 900 high gives a 640 viewport with elastic
        // scrolling and a visible scrollbar. Content 400 high gives a 400 viewport, clamped
        // movement and a hidden scrollbar.
        scrollerLayoutElement.preferredHeight = Mathf.Min(PrizeRoot.sizeDelta.y, 640);
        scrollRect.movementType = PrizeRoot.sizeDelta.y > scrollerLayoutElement.preferredHeight ? ScrollRect.MovementType.Elastic : ScrollRect.MovementType.Clamped;
        scrollbarCanvasGroup.alpha = PrizeRoot.sizeDelta.y > scrollerLayoutElement.preferredHeight ? 1f : 0f;
    }

    /// <summary>
    /// True for null entries, and for SPECIAL_CARD items whose id ProductIdsMapper reports as a
    /// promotion or through ProductIsPomItem. Other special cards, and every other type, are kept.
    /// </summary>
    private bool ShouldSkipItem(golf.user_info_update item)
    {
        if (item == null) return true;
        int productId = item.product_id;
        bool isPromoSpecialCards = item.type == golf.user_info_update.type_enum.SPECIAL_CARD;
        bool productIsPromoOrPom = ProductIdsMapper.ProductIsPromotion(productId) || ProductIdsMapper.ProductIsPomItem(productId);
        return isPromoSpecialCards && productIsPromoOrPom;
    }

    protected void OnBackButtonAction()
    {
        if (collectBtn.gameObject.activeInHierarchy && collectBtn.alpha == 1f)
        {
            Signal_OnCollectRelease();
        }
    }

    public void Signal_OnCollectRelease()
    {
        // The alpha is 0 while a collect is running, so this prevents a second coroutine from
        // starting.
        if (collectBtn.alpha < 1f)
            return;
        StartCoroutine(CollectCoroutine());
    }

    private IEnumerator CollectCoroutine()
    {
        // Hides the button for the rest of the sequence, which also blocks repeat presses.
        collectBtn.alpha = 0f;
        bool hasCurrencyFeedback = false;
        foreach (UIPrizeItem item in prizeItems)
        {
            if (item.IsCurrency())
            {
                hasCurrencyFeedback = true;
            }
            // Each row's Collect returns the delay before the next row starts, so the rows animate
            // one after another.
            yield return new WaitForSeconds(item.Collect());
        }
        // Waits one extra second if any row is currency.
        if (hasCurrencyFeedback)
        {
            yield return new WaitForSeconds(1f);
        }

        // Each screen is refreshed only if UIManager returns an instance of it.
        UIShopPopup shopPopup = UIManager.Instance.Get<UIShopPopup>();
        if (shopPopup != null)
        {
            shopPopup.RefreshItems();
        }

        UIFooter footer = UIManager.Instance.Get<UIFooter>();
        if (footer != null)
        {
            footer.SetBoxCount();
        }

        UIMain main = UIManager.Instance.Get<UIMain>();
        if (main != null)
        {
            main.UpdatePageAfterPromoPurchase();
        }

        if (action != null) action();
        action = null;

        UIManager.Instance.Hide<UIMultiplePrizePopup>();
    }
}
