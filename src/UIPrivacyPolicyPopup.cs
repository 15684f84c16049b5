/*
 * Privacy and ad-consent popup with two layouts: a plain privacy notice for JustPrivacyPolicy, and
 * an ad-consent panel for every other type. Setup must run before the buttons are used, because
 * the stored type decides which GolfGDPR response each button sends. Back and tap-outside accept
 * the plain notice, or give the negative answer on the consent panel. Every handler ignores input
 * while the popup animates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPrivacyPolicyPopup : UIPopup
{
    [SerializeField]
    private GameObject AdConsentRoot;
    [SerializeField]
    private Text tfTitle;
    [SerializeField]
    private Text tfDescr;
    [SerializeField]
    private Text tfDescr2;
    [SerializeField]
    private Text tfBtnKeep;
    [SerializeField]
    private Text tfBtnNegative;
    [SerializeField]
    private Text tfFooter;
    [SerializeField]
    private Text tfPrivacyAndPolicyPersonalize;
    
    [SerializeField]
    private GameObject JustPrivacyPolicyRoot;
    [SerializeField]
    private Text tfPrivacyTitle;
    [SerializeField]
    private Text tfPrivacyDescr;
    [SerializeField]
    private Text tfPrivacyAndPolicy;
    [SerializeField]
    private Text tfPrivacyOk;

    /// <summary>
    /// Only JustPrivacyPolicy selects the plain layout. AdConsentJustInterstitials changes the
    /// footer and button wording, and TargetedAds changes which GDPR call the buttons make.
    /// </summary>
    public enum PrivacyPolicyType
    {
        JustPrivacyPolicy,
        AdConsentWithRewards,
        AdConsentJustInterstitials,
        TargetedAds
    }

    /// <summary>
    /// Set by Setup and read by every button handler.
    /// </summary>
    private PrivacyPolicyType privacyPolicyType;

    public void Setup(PrivacyPolicyType privacyPolicyType)
    {
        this.privacyPolicyType = privacyPolicyType;
        if (privacyPolicyType == PrivacyPolicyType.JustPrivacyPolicy)
        {
            JustPrivacyPolicyRoot.SetActive(true);
            AdConsentRoot.SetActive(false);

            tfPrivacyAndPolicy.text = LocalizationManager.Instance.GetLocaleString("options_privacy");
            tfPrivacyTitle.text = LocalizationManager.Instance.GetLocaleString("privacy_warning_title");
            tfPrivacyDescr.text = LocalizationManager.Instance.GetLocaleString("privacy_warning_descr");
            tfPrivacyOk.text = LocalizationManager.Instance.GetLocaleString("privacy_warning_ok");
        }
        else
        {
            JustPrivacyPolicyRoot.SetActive(false);
            AdConsentRoot.SetActive(true);

            tfPrivacyAndPolicyPersonalize.text = LocalizationManager.Instance.GetLocaleString("options_privacy");
            tfTitle.text = LocalizationManager.Instance.GetLocaleString("privacy_consent_ad_title");
            // The consent description and the data-use text are joined with a platform newline.
            tfDescr.text = LocalizationManager.Instance.GetLocaleString("privacy_consent_ad_descr") + Environment.NewLine + LocalizationManager.Instance.GetLocaleString("privacy_use_of_data");
            tfDescr2.text = privacyPolicyType == PrivacyPolicyType.AdConsentJustInterstitials ? LocalizationManager.Instance.GetLocaleString("privacy_consent_ad_interstitials_footer") : LocalizationManager.Instance.GetLocaleString("privacy_consent_ad_footer");
            tfFooter.text = LocalizationManager.Instance.GetLocaleString("privacy_consent_footer");
            // The interstitials-only variant uses keep/revoke labels; other consent types use
            // agree/disagree.
            tfBtnKeep.text = privacyPolicyType == PrivacyPolicyType.AdConsentJustInterstitials ? LocalizationManager.Instance.GetLocaleString("privacy_bt_keep") : LocalizationManager.Instance.GetLocaleString("privacy_bt_agree");
            tfBtnNegative.text = privacyPolicyType == PrivacyPolicyType.AdConsentJustInterstitials ? LocalizationManager.Instance.GetLocaleString("privacy_bt_revoke") : LocalizationManager.Instance.GetLocaleString("privacy_bt_disagree");
        }
    }

    /// <summary>
    /// The plain notice is accepted; the consent panel sends the negative answer.
    /// </summary>
    protected void OnBackButtonAction()
    {
        if (privacyPolicyType == PrivacyPolicyType.JustPrivacyPolicy)
        {
            Signal_OnOkAndGoToGameRelease();
        }
        else
        {
            Signal_OnBtNegativeRelease();
        }
    }

    /// <summary>
    /// Only hides the popup and sends no GDPR response.
    /// </summary>
    public void DismissPanel()
    {
        if (IsAnimating)
        {
            return;
        }

        UIManager.Instance.Hide<UIPrivacyPolicyPopup>();
    }

    public void Signal_OnBtOkRelease()
    {
        if (IsAnimating)
        {
            return;
        }

        GameAudioManager.Instance.PlaySound("click", false);
        // For TargetedAds, the OK and negative buttons both pass false first; only the second
        // argument differs, true here and false there.
        if (privacyPolicyType == PrivacyPolicyType.TargetedAds)
        {
            GolfGDPR.Instance.OnTargetedAdsConsentChoice(false, true);
        }
        else
        {
            // Every other consent type sends true here, and the negative button sends false.
            GolfGDPR.Instance.OnPrivacyPolicyWithAdConsentResponse(true);
        }
    }

    public void Signal_OnBtNegativeRelease()
    {
        if (IsAnimating)
        {
            return;
        }

        GameAudioManager.Instance.PlaySound("click", false);
        if (privacyPolicyType == PrivacyPolicyType.TargetedAds)
        {
            GolfGDPR.Instance.OnTargetedAdsConsentChoice(false, false);
        }
        else
        {
            GolfGDPR.Instance.OnPrivacyPolicyWithAdConsentResponse(false);
        }
    }

    public void Signal_OnPrivacyPolicyRelease()
    {
        if (IsAnimating)
        {
            return;
        }

        GameAudioManager.Instance.PlaySound("click", false);

        // Opens the privacy policy link without closing the popup.
        GolfGDPR.Instance.OpenLinkToPrivacyPolicy();
    }

    public void Signal_OnOkAndGoToGameRelease()
    {
        if (IsAnimating)
        {
            return;
        }

        // None of the GDPR handlers here hides the popup itself.
        GolfGDPR.Instance.OnPrivacyPolicyOk();

        GameAudioManager.Instance.PlaySound("click", false);
    }

    public void Signal_OnTapOutsideRelease()
    {
        OnBackButtonAction();
    }

    public override void OnBackButton()
    {
        OnBackButtonAction();
    }
}
