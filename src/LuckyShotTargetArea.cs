using UnityEngine;

/// <summary>One prize area of the lucky-shot target: index 0 is the cup, 1 and up the rings outwards.</summary>
public class LuckyShotTargetArea : MonoBehaviour
{
    public int Index { get; set; }
    public bool Won { get; set; }
    public int PlayCount { get; private set; }

    public void Play()
    {
        PlayCount++;
        GameAudioManager.Instance.PlaySound("lucky_area_" + Index, 1f);
    }
}
