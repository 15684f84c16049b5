/*
 * Shows one club's localized name and either its level or, through ResetForPopup, a placeholder of
 * three dashes. Both methods store the club so it can be read back later.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>A club slot of the profile: the club's name and level.</summary>
public class UIClubItem : MonoBehaviour
{
    [SerializeField] Text tfName;
    [SerializeField] Text tfLevel;

    public Club Club { get; private set; }

    public void SetupForPopup(Club club, int level)
    {
        Club = club;
        tfName.text = LocalizationManager.Instance.GetLocaleString(club.Tag);
        tfLevel.text = level.ToString();
    }

    public void ResetForPopup(Club club)
    {
        Club = club;
        tfName.text = LocalizationManager.Instance.GetLocaleString(club.Tag);
        tfLevel.text = "---";
    }
}
