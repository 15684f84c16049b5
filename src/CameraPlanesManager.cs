/*
 * Stores the last light direction it is given and a plane state that each game event overwrites:
 * start gives Playing, a completed hole HoleCompleted, a lucky shot ShotTaken, and the end Ended.
 * No transition is checked, so the latest call wins.
 */
using UnityEngine;

/// <summary>Keeps the scene's light direction and the state of the camera planes through play.</summary>
public class CameraPlanesManager : MonoBehaviour
{
    public enum PlanesState
    {
        /// <summary>
        /// Idle holds until OnGameStarted, since it is the enum's default value.
        /// </summary>
        Idle,
        Playing,
        HoleCompleted,
        ShotTaken,
        Ended
    }

    public static CameraPlanesManager Instance { get; private set; }

    public Vector3 LightDirection { get; private set; }
    public PlanesState State { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void OnLightDirection(Vector3 direction)
    {
        LightDirection = direction;
    }

    public void OnGameStarted()
    {
        State = PlanesState.Playing;
    }

    public void OnHoleCompleted()
    {
        State = PlanesState.HoleCompleted;
    }

    public void OnShotTakenLuckyShot()
    {
        State = PlanesState.ShotTaken;
    }

    public void OnGameEnded()
    {
        State = PlanesState.Ended;
    }
}
