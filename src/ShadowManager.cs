/*
 * Shows or hides the ball's shadow by toggling the active state of the assigned Shadow object.
 */
using UnityEngine;

/// <summary>The ball's shadow.</summary>
public class ShadowManager : MonoBehaviour
{
    public GameObject Shadow;

    public void Enable()
    {
        Shadow.SetActive(true);
    }

    public void Disable()
    {
        Shadow.SetActive(false);
    }
}
