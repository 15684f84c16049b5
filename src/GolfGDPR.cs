/*
 * Stores each privacy answer in PlayerPrefs as 1 or 0, writes the prefs to disk and then dismisses
 * the privacy popup. Each public response handler goes through the same Answer step, so every
 * choice both persists and closes the popup.
 */
using UnityEngine;

/// <summary>Keeps the player's privacy answers and closes the privacy popup once answered.</summary>
public class GolfGDPR : MonoBehaviour
{
    public const string PrivacyPolicyUrl = "https://localhost/privacy-policy";

    public static GolfGDPR Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Save runs after SetInt, so a value set just before Answer is written to disk in the same
    /// call.
    /// </summary>
    void Answer(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
        UIManager.Instance.Get<UIPrivacyPolicyPopup>().DismissPanel();
    }

    public void OnTargetedAdsConsentChoice(bool askAgain, bool accepted)
    {
        // This key is set without its own Save, because the Save inside Answer writes it together
        // with the consent value.
        PlayerPrefs.SetInt("gdpr_targeted_ads_ask_again", askAgain ? 1 : 0);
        Answer("gdpr_targeted_ads", accepted);
    }

    public void OnPrivacyPolicyWithAdConsentResponse(bool accepted)
    {
        Answer("gdpr_ad_consent", accepted);
    }

    public void OnPrivacyPolicyOk()
    {
        Answer("gdpr_privacy_policy", true);
    }

    public void OpenLinkToPrivacyPolicy()
    {
        Application.OpenURL(PrivacyPolicyUrl);
    }
}
