/*
 * Pause menu during a match, leading to the options popup or the quit confirmation. While it is
 * visible, the pause flag is set and gameplay input is disabled. The end of the hide animation
 * restores both. Each button hides this popup and shows the next one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPausePopup : UIPopup
{
    #region Label
    public Text tfTitle;
    public Text tfQuit;
    public Text tfOptions;
    #endregion
    /// <summary>
    /// Unity editor reset: wires the animation and the labels by fixed child paths under "anim".
    /// </summary>
    void Reset()
    {
        Animation = this.transform.Find("anim").GetComponent<Animation>();
        tfTitle = transform.Find("anim/content/tfTitle").GetComponent<Text>();
        tfQuit = transform.Find("anim/content/tfQuit").GetComponent<Text>();
        tfOptions = transform.Find("anim/content/BtQuit/tfOptions").GetComponent<Text>();
    }
	protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("menu_menu");
        tfOptions.text = LocalizationManager.Instance.GetLocaleString("pausepopup_options");
        tfQuit.text = LocalizationManager.Instance.GetLocaleString("pausepopup_quit_match");

        GameManager.Instance.IsInPauseMenu = true;
        // Input stays off until InvokeHideEnd turns it back on.
        Manager<InputsManager>.Instance.SetInputEnabled(false);

    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        GameManager.Instance.IsInPauseMenu = false;
        Manager<InputsManager>.Instance.SetInputEnabled(true);
    }

    /// <summary>
    /// Hides first, then shows the options popup, which sets the pause flag and input block again
    /// in its own show step.
    /// </summary>
    public void Signal_OnBtOptionsRelease()
    {
        UIManager.Instance.Hide<UIPausePopup>();
        UIManager.Instance.Show<UIOptionsInGamePopup>();
    }
    public void Signal_OnBtQuitRelease()
    {
        UIManager.Instance.Hide<UIPausePopup>();
        UIManager.Instance.Show<UIQuitPopupInGame>();
    }

    public void Signal_OnBackRelease()
    {
        UIManager.Instance.Hide<UIPausePopup>();
    }

}
