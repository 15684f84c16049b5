using UnityEngine;

/// <summary>Helpers over the device's native plug-ins.</summary>
public static class PluginsUtils
{
    public static float GetNativeRealtimeSinceStartup()
    {
        return Time.realtimeSinceStartup;
    }
}
