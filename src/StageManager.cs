/*
 * Turns an environment id or scene name, plus a list of hole ids, into hole objects under a new
 * environment object. Load starts a coroutine that waits one frame and unloads the previous holes.
 * It then checks every id against the configs before building anything, so one bad id raises
 * AllHolesLoaded(false) with nothing built. On success only the first built hole is left active,
 * and GoToNextHole moves the active hole along by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the holes of an environment from the configs, a frame after Load, and raises
/// AllHolesLoaded: false when the environment or a hole is unknown.
/// </summary>
public class StageManager : MonoBehaviour
{
    public static StageManager Instance { get; private set; }

    public event Action<bool> AllHolesLoaded;

    readonly List<Hole> holes = new List<Hole>();
    EnvData env;
    /// <summary>
    /// Index into holes, which can pass the end, in which case CurrentHole is null.
    /// </summary>
    int currentHoleIndex;

    public Hole CurrentHole
    {
        get { return currentHoleIndex < holes.Count ? holes[currentHoleIndex] : null; }
    }

    public int CurrentHolesCount
    {
        get { return holes.Count; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void Load(int environment, int[] holeIds)
    {
        EnvironmentConfig config = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(environment);
        // An unknown environment id passes a null scene name, which LoadHoles reports as a failed
        // load.
        Load(config == null ? null : config.SceneName, holeIds);
    }

    public void Load(string sceneName, int[] holeIds)
    {
        StartCoroutine(LoadHoles(sceneName, holeIds));
    }

    IEnumerator LoadHoles(string sceneName, int[] holeIds)
    {
        // Waiting one frame means AllHolesLoaded is always raised after Load has returned, even on
        // failure.
        yield return null;
        // Unload runs before the checks, so a failed load also leaves no holes from the earlier
        // load.
        Unload();
        HolesConfigHandler configs = ConfigurationManager.Instance.HolesConfigs;
        EnvironmentConfig envConfig = sceneName == null ? null : configs.GetEnvConfig(sceneName);
        List<HoleConfig> holeConfigs = new List<HoleConfig>();
        foreach (int holeId in holeIds)
        {
            HoleConfig holeConfig = configs.GetHoleConfig(holeId);
            // A hole counts as unknown when it has no config, when the scene has no environment,
            // or when it belongs to another environment.
            if (holeConfig == null || envConfig == null || holeConfig.EnvironemntId != envConfig.Id)
            {
                Debug.LogError("StageManager :: unknown hole " + holeId + " in " + sceneName);
                if (AllHolesLoaded != null) AllHolesLoaded(false);
                yield break;
            }
            holeConfigs.Add(holeConfig);
        }

        env = new GameObject(sceneName).AddComponent<EnvData>();
        env.transform.SetParent(transform, false);
        foreach (HoleConfig holeConfig in holeConfigs)
        {
            holes.Add(BuildHole(holeConfig));
        }
        if (AllHolesLoaded != null) AllHolesLoaded(true);
    }

    Hole BuildHole(HoleConfig config)
    {
        Hole hole = new GameObject("Hole_" + config.Id).AddComponent<Hole>();
        hole.transform.SetParent(env.transform, false);
        hole.Id = config.Id;
        hole.Radius = config.Radius;
        hole.GetHoleTrans().localPosition = ToVector(config.Cup);
        foreach (float[] point in config.SpawnPoints)
        {
            hole.SpawnPoints.Add(ToVector(point));
        }
        if (config.Pendulum)
        {
            GameObject obstacle = new GameObject("Obstacle");
            obstacle.transform.SetParent(hole.transform, false);
            new GameObject("Pendulum").AddComponent<PendulumObject>().transform.SetParent(obstacle.transform, false);
            new GameObject("TreeCover").AddComponent<CameraCoverObject>().transform.SetParent(obstacle.transform, false);
        }
        // holes.Count is still the number built before this hole, so only the first hole (count 0)
        // starts active.
        hole.gameObject.SetActive(holes.Count == 0);
        return hole;
    }

    static Vector3 ToVector(float[] xyz)
    {
        // Expects at least three values, read as x, y and z.
        return new Vector3(xyz[0], xyz[1], xyz[2]);
    }

    public void GoToNextHole()
    {
        if (CurrentHole != null) CurrentHole.gameObject.SetActive(false);
        // After the last hole the index passes the end, so CurrentHole becomes null and no hole
        // stays active.
        currentHoleIndex++;
        if (CurrentHole != null) CurrentHole.gameObject.SetActive(true);
    }

    public void Unload()
    {
        if (env != null) Destroy(env.gameObject);
        holes.Clear();
        currentHoleIndex = 0;
    }
}
