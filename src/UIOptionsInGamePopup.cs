/*
 * In-game options popup for sound and music. Showing it marks the game as in the pause menu,
 * disables gameplay input, fills the labels and syncs both toggles to the audio manager. The end
 * of the hide animation restores input and clears the pause flag. Each switch handler flips
 * whichever setting the audio manager currently reports.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionsInGamePopup : UIPopup 
{
	#region Labels
	public Text tfTitle;
	public Text tfAudio;
	public Text tfMusic;
	public Text tfAudioToggleOn;
	public Text tfAudioToggleOff;
	public Text tfMusicToggleOn;
	public Text tfMusicToggleOff;
	#endregion
	public UIToggleGameObjectSwapper audioToggle;
	public UIToggleGameObjectSwapper musicToggle;
	

	protected override void InvokeShowStart()
	{
        base.InvokeShowStart();
        GameManager.Instance.IsInPauseMenu = true;
		tfTitle.text = LocalizationManager.Instance.GetLocaleString("pausepopup_options");

		tfAudio.text = LocalizationManager.Instance.GetLocaleString("options_audio");
		tfMusic.text = LocalizationManager.Instance.GetLocaleString("options_music");
		tfAudioToggleOn.text = LocalizationManager.Instance.GetLocaleString("button_on");
		tfAudioToggleOff.text = LocalizationManager.Instance.GetLocaleString("button_off");
		tfMusicToggleOn.text = LocalizationManager.Instance.GetLocaleString("button_on");
		tfMusicToggleOff.text = LocalizationManager.Instance.GetLocaleString("button_off");
		// The toggles start from the manager's real state, because the handlers flip that state
		// rather than set it.
		audioToggle.IsOn = GameAudioManager.Instance.SoundsEnabled;
		musicToggle.IsOn = GameAudioManager.Instance.MusicsEnabled;
        Manager<InputsManager>.Instance.SetInputEnabled(false);
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        // Input and the pause flag are restored only after the hide animation ends, so gameplay
        // stays frozen while the popup closes.
        Manager<InputsManager>.Instance.SetInputEnabled(true);
        GameManager.Instance.IsInPauseMenu = false;
    }
    public void Signal_OnBackRelease()
    {
        // Back is ignored while the popup animates.
        if (!IsAnimating)
        {
            UIManager.Instance.Hide<UIOptionsInGamePopup>();
        }
	}

    /// <summary>
    /// Flips sound according to the manager's current state, then plays the click.
    /// </summary>
    private void Signal_OnAudioSwitch(bool isOn)
	{
        if (GameAudioManager.Instance.SoundsEnabled)
        {
            GameAudioManager.Instance.DisableSounds();
        }
        else
        {
            GameAudioManager.Instance.EnableSounds();
        }

        GameAudioManager.Instance.PlaySound("click", false);
    }
    /// <summary>
    /// Same flip for music, except the click plays before the change.
    /// </summary>
    private void Signal_OnMusicSwitch(bool isOn)
    {
        GameAudioManager.Instance.PlaySound("click", false);
        if (GameAudioManager.Instance.MusicsEnabled)
        {
            GameAudioManager.Instance.DisableMusics();
        }
        else
        {
            GameAudioManager.Instance.EnableMusics();
        }
    }
}
