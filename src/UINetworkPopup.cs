/*
 * Network error popup that can switch to a banned-account message. InvokeShowStart copies the
 * static mex into the message and clears banned, so callers set mex before showing.
 * SetupForBanned, called afterwards, overwrites the texts and sets banned. The retry button hides
 * the popup and clears the network manager's popup flag. It then either logs the user out (when
 * banned) or retries the server login.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;

public class UINetworkPopup : UIPopup
{
    [SerializeField] Text tfTitle;
    [SerializeField] Text message;
    [SerializeField] Text tfRetry;
    /// <summary>
    /// Message text read on every show.
    /// </summary>
    public static string mex = null;
    /// <summary>
    /// Decides what the retry button does. Every show resets it to false.
    /// </summary>
    public static bool banned = false;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        if(UIManager.Instance.IsActiveInScene<UILuckyShotInGamePage>())
        {
            Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.LuckyShot);
        }

        // Fades out the screen fader right away (duration 0).
        UIManager.Instance.Fader.FadeOut(0);
        banned = false;
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("network_error_title");
        message.text = mex;
        tfRetry.text = LocalizationManager.Instance.GetLocaleString("network_error_retry");
    }
    
    public void SetupForBanned(string IDString = "")
    {
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("banned_title");
        banned = true;

        string msg = LocalizationManager.Instance.GetLocaleString("banned_text_with_id");
		// Every '$' in the localized text is replaced with the given id.
		msg= msg.Replace("$",IDString);

        message.text = msg;
        tfRetry.text = LocalizationManager.Instance.GetLocaleString("menu_continue");
    }


    /// <summary>
    /// Unity editor reset: sets up the animation from the "anim" child and caches this object's
    /// RectTransform.
    /// </summary>
    private void Reset()
    {
        message.text = string.Empty;
        Animation = this.transform.Find("anim").GetComponent<Animation>();
        MyRectTransform = GetComponent<RectTransform>();
    }
    public void Signal_OnBtRetryRelease()
    {
        UIManager.Instance.Hide<UINetworkPopup>();
        GolfNetworkManager.Instance.networkPopupActive = false;

        if (banned)
        {
            LoginManager.Instance.LogOutFromFacebookWithoutSaving();
        }
        else
        {
            GolfNetworkManager.Instance.TryToLoginToServer(true);
        }
    }
}
