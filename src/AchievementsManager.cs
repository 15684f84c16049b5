using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's achievement progress by achievement id: loaded from the server and advanced by
/// the game's events, each counting for the achievement named after its type.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    public static AchievementsManager Instance { get; private set; }

    public Dictionary<string, int> Progress { get; private set; } = new Dictionary<string, int>();
    public Dictionary<string, Dictionary<string, object>> LastEventParameters { get; private set; } = new Dictionary<string, Dictionary<string, object>>();

    void Awake()
    {
        Instance = this;
    }

    public void LoadFromServerLatestAchievements(List<golf.achievement_progress> achievements)
    {
        foreach (golf.achievement_progress achievement in achievements)
        {
            Progress[achievement.id] = achievement.progress;
        }
    }

    public void AchievementEvent<T>(Dictionary<string, object> parameters)
    {
        string id = typeof(T).Name;
        int progress;
        Progress.TryGetValue(id, out progress);
        Progress[id] = progress + 1;
        LastEventParameters[id] = parameters;
    }
}

/// <summary>Achievement event: a hole completed.</summary>
public class hole_complete
{
}

/// <summary>Achievement event: a lucky shot taken.</summary>
public class lucky_shot
{
}
