using UnityEngine;

/// <summary>
/// Finds the one manager of a type in the scene and keeps it.
/// </summary>
public static class Manager<T> where T : Object
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (!instance)
            {
                instance = Object.FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static T Get()
    {
        return Instance;
    }
}
