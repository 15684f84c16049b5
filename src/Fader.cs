using UnityEngine;
using UnityEngine.UI;

/// <summary>Full-screen overlay that covers the scene in a colour and uncovers it.</summary>
public class Fader : MonoBehaviour
{
    public Image Overlay;

    void Awake()
    {
        Overlay.gameObject.SetActive(false);
    }

    public void FadeIn(float duration, Color color)
    {
        Overlay.color = color;
        Overlay.gameObject.SetActive(true);
    }

    public void FadeOut(float duration)
    {
        Overlay.gameObject.SetActive(false);
    }
}
