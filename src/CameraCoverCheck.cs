/*
 * Holds the set of covers currently forced see-through. ForceTransparent adds or removes a cover
 * at once, and the delayed form does the same after a wait in a coroutine. Adding a cover twice
 * keeps one entry, and removing an absent one does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps which scenery covers are drawn see-through in front of the camera.</summary>
public class CameraCoverCheck : MonoBehaviour
{
    public HashSet<CameraCoverObject> Transparent { get; private set; } = new HashSet<CameraCoverObject>();

    public void ForceTransparent(CameraCoverObject cover, bool value)
    {
        if (value)
        {
            Transparent.Add(cover);
        }
        else
        {
            Transparent.Remove(cover);
        }
    }

    public void ForceTransparentDelayed(CameraCoverObject cover, bool value, float delay)
    {
        StartCoroutine(ForceTransparentAfter(cover, value, delay));
    }

    /// <summary>
    /// Each delayed call runs its own coroutine, so overlapping calls for one cover take effect in
    /// the order their delays end.
    /// </summary>
    IEnumerator ForceTransparentAfter(CameraCoverObject cover, bool value, float delay)
    {
        yield return new WaitForSeconds(delay);
        ForceTransparent(cover, value);
    }
}
