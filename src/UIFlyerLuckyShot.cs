using UnityEngine;
using UnityEngine.UI;

/// <summary>The flyer that tells the result of a lucky shot.</summary>
public class UIFlyerLuckyShot : UIObject
{
    public enum ShotResultType
    {
        Win,
        Lose
    }

    [SerializeField] Text tfResult;

    public ShotResultType Result { get; private set; }

    public void Setup(ShotResultType result)
    {
        Result = result;
        tfResult.text = LocalizationManager.Instance.GetLocaleString(result == ShotResultType.Win ? "luckyshot_flyer_win" : "luckyshot_flyer_lose");
    }
}
