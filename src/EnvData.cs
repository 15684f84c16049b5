using UnityEngine;

/// <summary>The loaded environment: its light and its scenery.</summary>
public class EnvData : MonoBehaviour
{
    public static EnvData CurrentEnvData { get; private set; }

    public Light MainLight;
    public GameObject Env;

    void Awake()
    {
        CurrentEnvData = this;
    }
}
