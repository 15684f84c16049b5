/*
 * Writes the ranking as one line per player, such as "1. Name 120", reading RankManager's last
 * computed order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The in-game page: the match leaderboard.</summary>
public class UIIngame : UIPage
{
    [SerializeField] Text tfLeaderboard;

    public void UpdateLeaderboard()
    {
        tfLeaderboard.text = string.Join("\n", GameManager.Instance.RankManager.Ranking.Select(p => p.Rank + ". " + p.PlayerDisplayName + " " + p.TotalScore));
    }
}
