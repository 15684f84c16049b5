/*
 * Tracks which tab is selected and which equipped club was picked, and shows the selected tab's
 * localized name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The customization page with its tabs; on the clubs tab one equipped club is selected.</summary>
public class UICustomizationTabsPage : UIPage
{
    public enum Tab
    {
        Effects,
        Clubs
    }

    [SerializeField] Text tfTab;

    public Tab SelectedTab { get; private set; }
    /// <summary>
    /// Stays -1 until an equipped club is released, and selecting a tab does not reset it.
    /// </summary>
    public int SelectedClubIndex { get; private set; } = -1;

    void SelectTab(Tab tab)
    {
        SelectedTab = tab;
        // The key uses the lower-cased enum name, so Clubs gives customizations_tab_clubs.
        tfTab.text = LocalizationManager.Instance.GetLocaleString("customizations_tab_" + tab.ToString().ToLower());
    }

    public void Signal_EffectsRelease()
    {
        SelectTab(Tab.Effects);
    }

    public void Signal_ClubsRelease()
    {
        SelectTab(Tab.Clubs);
    }

    public void Signal_EquippedClubReleased(int index)
    {
        SelectedClubIndex = index;
    }
}
