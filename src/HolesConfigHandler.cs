/*
 * Keeps the loaded hole and environment configs and looks them up by id or scene name. Each lookup
 * returns the first match, or null when none matches.
 */
using System.Collections.Generic;

/// <summary>The holes and the environments that hold them.</summary>
public class HolesConfigHandler
{
    public List<HoleConfig> Holes { get; set; } = new List<HoleConfig>();
    public List<EnvironmentConfig> Environments { get; set; } = new List<EnvironmentConfig>();

    public HoleConfig GetHoleConfig(int holeId)
    {
        return Holes.Find(h => h.Id == holeId);
    }

    public EnvironmentConfig GetEnvConfig(int environmentId)
    {
        return Environments.Find(e => e.Id == environmentId);
    }

    /// <summary>
    /// Looks up an environment by its scene name instead of its id; the first environment whose
    /// SceneName matches exactly is returned.
    /// </summary>
    public EnvironmentConfig GetEnvConfig(string sceneName)
    {
        return Environments.Find(e => e.SceneName == sceneName);
    }
}
