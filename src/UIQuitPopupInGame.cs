/*
 * Quit-match confirmation used during a match. While it is visible, the pause flag is set and
 * input is blocked; the end of the hide animation restores both. Quitting reports the abort to
 * analytics, quits the game, and hides this popup and the ball area indicator. A completed rush
 * round is the exception: there the button only closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuitPopupInGame : UIPopup 
{
    #region Label

    public Text TfTitle;
    public Text TfDescription;
    public Text TfQuitButtonLabel;
    public Text TfContinueButtonLabel;

    #endregion

    /// <summary>
    /// Unity editor reset: wires the animation and the labels by fixed child paths under "anim".
    /// </summary>
    void Reset()
    {
        Animation = this.transform.Find("anim").GetComponent<Animation>();
        TfTitle = transform.Find("anim/content/TfTitle").GetComponent<Text>();
        TfDescription = transform.Find("anim/content/TfDescription").GetComponent<Text>();
        TfQuitButtonLabel = transform.Find("anim/content/BtQuit/TfQuitLabel").GetComponent<Text>();
        TfContinueButtonLabel = transform.Find("anim/content/BtContinue/TfContinueLabel").GetComponent<Text>();
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        GameManager.Instance.IsInPauseMenu = true;

        TfTitle.text = LocalizationManager.Instance.GetLocaleString("pausepopup_title");
        TfDescription.text = LocalizationManager.Instance.GetLocaleString("pausepopup_description");
        TfQuitButtonLabel.text = LocalizationManager.Instance.GetLocaleString("pausepopup_quit");
        TfContinueButtonLabel.text = LocalizationManager.Instance.GetLocaleString("menu_continue");
        // Input stays off until InvokeHideEnd turns it back on.
        Manager<InputsManager>.Instance.SetInputEnabled(false);
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        Manager<InputsManager>.Instance.SetInputEnabled(true);
        GameManager.Instance.IsInPauseMenu = false;
    }
    public void Signal_OnBtContinueRelease()
    {
        UIManager.Instance.Hide<UIQuitPopupInGame>();
    }

    public void Signal_OnBtQuitRelease()
    {
        // Rush mode, player in the hole, and the hole counter has reached the stage's hole count
        // (for example, counter 9 with 9 holes). In that case the popup just closes, with no abort
        // reported and no QuitGame call.
        if (GameManager.Instance.ThePlayer.IsInHole && GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush && GameManager.Instance.ThePlayer.HoleCounter >= StageManager.Instance.CurrentHolesCount)
        {
            UIManager.Instance.Hide<UIQuitPopupInGame>();
            return;
        }
        // The abort is reported before QuitGame runs.
        GolfAnalytics.Instance.OnGameAborted();
        GameManager.Instance.QuitGame(true);
        UIManager.Instance.Hide<UIQuitPopupInGame>();
        UIManager.Instance.Hide<UIPlayerBallAreaIndicator>();
    }
}
