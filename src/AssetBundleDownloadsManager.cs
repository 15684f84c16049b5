/*
 * Keeps a first-in-first-out queue of package names and copies each package's bundle file from
 * ContentLocation into CacheLocation inside a coroutine, one package at a time. Subclasses call
 * Request to enqueue names, and a package already cached, queued or in progress is not added
 * again. Listeners are kept sorted from highest to lowest priority. They hear the start and end of
 * every package and, once the queue empties, whether anything new was copied. PackageProgress
 * reports 0 while a package waits, 0.5 once its source is found, and 1 once the file is in the
 * cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads asset bundle packages one at a time from the content location into the local cache
/// and tells its listeners how each download went.
/// </summary>
public class AssetBundleDownloadsManager : MonoBehaviour
{
    public interface IListener
    {
        int GetPriority();
        void OnRequestReceived();
        void OnPackageDownloadStarted(string packageName);
        void OnPackageDownloadEnded(string packageName, string error);
        void OnPackageLoadFromCacheStarted(string packageName);
        void OnPackageLoadFromCacheEnded(string packageName);
        void OnPackageLoadInRAMStarted(string packageName);
        void OnPackageLoadInRAMEnded(string packageName);
        void OnCurrentRequestsCompleted(bool newContentDownloaded);
        void OnUpdateContentAllowed();
    }

    /// <summary>Where the content server's bundles are (a folder stands in for the server).</summary>
    public static string ContentLocation = Path.Combine(AppContext.BaseDirectory, "ContentServer");
    /// <summary>The local cache of downloaded bundles.</summary>
    public static string CacheLocation = Path.Combine(Path.GetTempPath(), "golf-bundle-cache");

    readonly List<IListener> listeners = new List<IListener>();
    protected readonly List<string> queue = new List<string>();
    /// <summary>
    /// The package the coroutine is handling, or null when idle; Request checks it to decide
    /// whether a new coroutine is needed.
    /// </summary>
    string downloading;
    float downloadProgress;

    public void Subscribe(IListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
            // Re-sorting on every add keeps the list ordered, so higher-priority listeners are
            // called first.
            listeners.Sort((a, b) => b.GetPriority().CompareTo(a.GetPriority()));
        }
    }

    public void Unsubscribe(IListener listener)
    {
        listeners.Remove(listener);
    }

    protected static string BundleFile(string packageName)
    {
        return packageName + ".bundle";
    }

    protected bool IsCached(string packageName)
    {
        return File.Exists(Path.Combine(CacheLocation, BundleFile(packageName)));
    }

    protected float PackageProgress(string packageName)
    {
        // Example: the package being copied reads 0.5 after its source file is found, a queued one
        // reads 0 and a cached one 1.
        return IsCached(packageName) ? 1f : packageName == downloading ? downloadProgress : 0f;
    }

    protected void Request(string packageName)
    {
        if (!IsCached(packageName) && !queue.Contains(packageName) && packageName != downloading)
        {
            queue.Add(packageName);
        }
        // While a package is in progress, new names only join the queue that the running coroutine
        // drains.
        if (downloading == null && queue.Count > 0)
        {
            StartCoroutine(DownloadQueue());
        }
    }

    IEnumerator DownloadQueue()
    {
        bool newContent = false;
        while (queue.Count > 0)
        {
            downloading = queue[0];
            queue.RemoveAt(0);
            downloadProgress = 0f;
            // Listeners are called over a copy, so one may subscribe or unsubscribe inside its
            // callback.
            foreach (IListener listener in listeners.ToArray()) listener.OnPackageDownloadStarted(downloading);
            // Yielding lets a frame pass between the start notice and the copy.
            yield return null;

            string source = Path.Combine(ContentLocation, BundleFile(downloading));
            string error = null;
            if (File.Exists(source))
            {
                downloadProgress = 0.5f;
                yield return null;
                Directory.CreateDirectory(CacheLocation);
                // An existing cached file of the same name is overwritten.
                File.Copy(source, Path.Combine(CacheLocation, BundleFile(downloading)), true);
                newContent = true;
            }
            else
            {
                error = "not found: " + source;
            }
            string ended = downloading;
            // Clearing this before the end notice means PackageProgress no longer treats the
            // package as in progress while listeners handle its end.
            downloading = null;
            foreach (IListener listener in listeners.ToArray()) listener.OnPackageDownloadEnded(ended, error);
        }
        // newContent is true if at least one package in this run was copied, even if others
        // failed.
        foreach (IListener listener in listeners.ToArray()) listener.OnCurrentRequestsCompleted(newContent);
    }
}
