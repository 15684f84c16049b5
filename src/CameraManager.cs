using UnityEngine;

/// <summary>The game cameras: the main camera and, as a child, the lucky-shot camera.</summary>
public class CameraManager : MonoBehaviour
{
    public enum GameplaycameraState
    {
        Follow,
        Aereal
    }

    public Camera MainCamera;
    [SerializeField] LuckyShotCamera luckyShotCamera;

    public bool OverrideInLuckyShotMode { get; set; }
    public GameplaycameraState State { get; private set; }

    void Awake()
    {
        MainCamera.gameObject.AddComponent<CameraCoverCheck>();
    }

    public void SetGameCameraState(GameplaycameraState state)
    {
        State = state;
    }
}
