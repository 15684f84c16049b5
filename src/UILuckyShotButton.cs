using UnityEngine;
using UnityEngine.UI;

/// <summary>The main page's lucky-shot button: the time to the next free shot, and the start of the game.</summary>
public class UILuckyShotButton : MonoBehaviour
{
    /// <summary>
    /// Static and not cleared in this class, so after one release further presses do nothing until
    /// other code resets it.
    /// </summary>
    public static bool IsClicked;

    [SerializeField] Text tfTime;

    public void UpdateTime()
    {
        LuckyShotManager manager = LuckyShotManager.Instance;
        if (manager.IsFreeShotAvailable)
        {
            tfTime.text = LocalizationManager.Instance.GetLocaleString("luckyshot_free");
            return;
        }
        StringLocalization text = LocalizationManager.Instance.GetLocaleString("luckyshot_next_free");
        System.TimeSpan time = System.TimeSpan.FromSeconds(manager.TimeReceivedToNextShot);
        // Hours come from TotalHours, so a wait over a day keeps counting up: 90061 seconds shows
        // as 25:01:01.
        text.ReplaceTag("V", ((int)time.TotalHours).ToString("00") + time.ToString(@"\:mm\:ss"));
        tfTime.text = text;
    }

    public void Signal_OnLuckyShotRelease()
    {
        if (IsClicked)
        {
            return;
        }
        IsClicked = true;
        LuckyShotManager.Instance.StartGameLuckyShot();
    }
}
