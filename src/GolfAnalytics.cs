using System.Collections.Generic;
using UnityEngine;

/// <summary>The analytics events the game reports (the analytics service is not rebuilt: they are kept and logged).</summary>
public class GolfAnalytics : MonoBehaviour
{
    public static GolfAnalytics Instance { get; private set; }

    public List<string> Events { get; private set; } = new List<string>();

    void Awake()
    {
        Instance = this;
    }

    void Track(string analyticsEvent)
    {
        Events.Add(analyticsEvent);
        Debug.Log("[analytics] " + analyticsEvent);
    }

    public void OnGameStartingReceived(uint matchId)
    {
        Track("game_starting " + matchId);
    }

    public void OnFriendsListReceived(int count)
    {
        Track("friends_list " + count);
    }

    public void OnGameAborted()
    {
        Track("game_aborted");
    }
}
