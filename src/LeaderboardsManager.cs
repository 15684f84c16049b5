/*
 * Keeps only the most recent leaderboard; each new message replaces the previous one.
 */
using UnityEngine;

/// <summary>Keeps the last leaderboard received.</summary>
public class LeaderboardsManager : MonoBehaviour
{
    public golf.leaderboard Leaderboard { get; private set; }

    public void OnLeaderboardDataReceived(golf.leaderboard data)
    {
        Leaderboard = data;
    }
}
