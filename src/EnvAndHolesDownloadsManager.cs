/*
 * Turns an environment id and hole ids into package names and hands them to the base queue.
 * Built-in environments make no requests and count as downloaded and fully loaded. Load progress
 * is the mean of the packages' progress values. The static instance is set in Awake and read
 * through Get.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hole bundles of downloadable environments, one package per hole named after the
/// environment's scene and the hole ("forest_1001"). Built-in environments need no download.
/// </summary>
public class EnvAndHolesDownloadsManager : AssetBundleDownloadsManager
{
    static EnvAndHolesDownloadsManager instance;

    public static EnvAndHolesDownloadsManager Get()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    static EnvironmentConfig Env(int envId)
    {
        return ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
    }

    static string PackageName(int envId, int holeId)
    {
        return Env(envId).SceneName + "_" + holeId;
    }

    static bool IsBuiltIn(int envId)
    {
        return Env(envId).DownloadRule == DownloadRulesEnum.NotDownloadable;
    }

    public void StartDownloadAssetBundles(int envId, List<int> holeIds)
    {
        if (IsBuiltIn(envId)) return;
        foreach (int holeId in holeIds)
        {
            Request(PackageName(envId, holeId));
        }
    }

    public void PrioritizeLuckyShotHole(int envId, int holeId)
    {
        string package = PackageName(envId, holeId);
        // Only a package still waiting moves to the front; one in progress, cached or never
        // requested is left alone, and the move takes effect when the coroutine takes its next
        // package.
        if (queue.Remove(package))
        {
            queue.Insert(0, package);
        }
    }

    public bool AreAssetBundlesDownloaded(int envId, List<int> holeIds, bool loadInRam)
    {
        return IsBuiltIn(envId) || holeIds.TrueForAll(h => IsCached(PackageName(envId, h)));
    }

    public float GetAssetBundlesLoadProgress(int envId, List<int> holeIds)
    {
        // An empty hole list reports complete instead of dividing by zero.
        if (IsBuiltIn(envId) || holeIds.Count == 0) return 1f;
        float progress = 0f;
        foreach (int holeId in holeIds)
        {
            progress += PackageProgress(PackageName(envId, holeId));
        }
        // Example: three holes, one cached (1), one in progress at 0.5 and one queued (0), give
        // 1.5 / 3 = 0.5.
        return progress / holeIds.Count;
    }
}
