using UnityEngine;

/// <summary>The 3D elements of play (course dressing) that come on when playing starts.</summary>
public class Elements3D : MonoBehaviour
{
    public GameObject PlayingElements;

    public void OnPlayingEnter()
    {
        PlayingElements.SetActive(true);
    }
}
