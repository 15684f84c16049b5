/*
 * Rebuilds the match ranking on demand from the game manager's players plus the local player,
 * sorted by Rank.
 */
using System.Collections.Generic;

/// <summary>Keeps the match's players ordered by their rank.</summary>
public class RankManager
{
    readonly GameManager gameManager;

    public List<GolfPlayer> Ranking { get; private set; }

    public RankManager(GameManager gameManager)
    {
        this.gameManager = gameManager;
        Ranking = new List<GolfPlayer>();
    }

    public void UpdateUsersRank()
    {
        Ranking = new List<GolfPlayer>(gameManager.GetPlayers());
        Ranking.Add(gameManager.ThePlayer);
        // A lower Rank comes first, so rank 1 leads, and tied players keep no fixed order.
        Ranking.Sort((a, b) => a.Rank.CompareTo(b.Rank));
    }
}
