/*
 * Holds the camera's target point and cutscene flag for the lucky-shot mode. On restart, it waits
 * the given time and then points at the local ball wherever that ball is.
 */
using System.Collections;
using UnityEngine;

/// <summary>The lucky-shot camera: the intro cutscene and the move back to the ball on restart.</summary>
public class LuckyShotCamera : MonoBehaviour
{
    public bool InCutscene { get; private set; }
    public Vector3 Target { get; private set; }

    public void Init(Vector3 position, bool inCutscene)
    {
        Target = position;
        InCutscene = inCutscene;
    }

    public void StartCutscene()
    {
        InCutscene = true;
    }

    public void EndCutscene()
    {
        InCutscene = false;
    }

    /// <summary>
    /// Each call starts its own coroutine, and the ball's position is read when the wait ends, not
    /// when this is called.
    /// </summary>
    public void AnimateOnRestart(float duration)
    {
        StartCoroutine(MoveToBall(duration));
    }

    IEnumerator MoveToBall(float duration)
    {
        yield return new WaitForSeconds(duration);
        Target = GameManager.Instance.ThePlayer.BallRigidbody.transform.position;
    }
}
