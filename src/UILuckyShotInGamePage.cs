using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lucky-shot page: the prize of each area (won or not), the area just achieved, and the
/// buttons to play the next shot or to leave.
/// </summary>
public class UILuckyShotInGamePage : UIPage
{
    [SerializeField] Text tfPrizeSet;
    [SerializeField] List<Text> tfPrizes;
    [SerializeField] Text tfMessage;

    public int AchievedIndex { get; private set; } = -1;

    public void SetupPrizes(int prizeId, List<int> alreadyWon)
    {
        tfPrizeSet.text = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(prizeId).PrizeTag;
        for (int i = 0; i < tfPrizes.Count; i++)
        {
            bool won = i < alreadyWon.Count && alreadyWon[i] == 1;
            tfPrizes[i].text = LocalizationManager.Instance.GetLocaleString(won ? "luckyshot_prize_won" : "luckyshot_prize_available");
        }
    }

    public void SetPrizeAchieved(int index)
    {
        AchievedIndex = index;
    }

    public void OnPurchaseFail()
    {
        tfMessage.text = LocalizationManager.Instance.GetLocaleString("luckyshot_purchase_failed");
    }

    public void Signal_OnPlayRelease()
    {
        LuckyShotManager.Instance.RestartGoldenShot();
    }

    public void Signal_OnCloseRelease()
    {
        GameManager.Instance.QuitGame(true);
        LuckyShotManager.Instance.EndGameLuckyShot();
    }
}
