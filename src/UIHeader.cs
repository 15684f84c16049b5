using UnityEngine;

/// <summary>The header bar: the page name and icon, and the currency buttons.</summary>
public class UIHeader : UIObject
{
    public enum Layout
    {
        HideAll,
        ShowPageNameAndIcon
    }

    [SerializeField] GameObject PageNameAndIcon;
    [SerializeField] GameObject CurrencyButtons;

    public void SetupLayout(Layout layout)
    {
        PageNameAndIcon.SetActive(layout == Layout.ShowPageNameAndIcon);
    }

    public void EnableCurrencyButtons(bool enabled)
    {
        CurrencyButtons.SetActive(enabled);
    }
}
