/*
 * Tracks which prize areas of the lucky-shot target have been won and finds the area a resting
 * ball lands in. Awake numbers the areas by their list position and hides every effect. Animate
 * marks won rings from a per-index flag list and hides them. GetTargetArea then tests the unwon
 * rings from the inside out against multiples of RingWidth. The cup area, areas[0], is never
 * marked won here, and GetTargetArea never returns it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lucky-shot target placed on the cup: areas[0] is the cup's prize, areas[1..] rings of
/// growing radius. A resting ball is in the innermost ring (not yet won) that its distance from the
/// target's centre falls in.
/// </summary>
public class LuckyShotTarget : MonoBehaviour
{
    [SerializeField] List<LuckyShotTargetArea> areas;
    [SerializeField] GameObject premiumParticles;
    [SerializeField] GameObject holeParticle;
    [SerializeField] GameObject ballEffect;

    /// <summary>The width of each ring, in metres.</summary>
    public float RingWidth = 1.5f;

    void Awake()
    {
        for (int i = 0; i < areas.Count; i++)
        {
            // Each area's Index becomes its list position, so the area's sound key matches its
            // place in the list.
            areas[i].Index = i;
        }
        StopAllBallEffects();
        premiumParticles.SetActive(false);
    }

    public void Animate(int mode, List<int> wonPrizes)
    {
        for (int i = 1; i < areas.Count; i++)
        {
            // A ring is won only when wonPrizes holds 1 at the same index. Rings past the end of
            // wonPrizes count as not won, and areas[0] is never changed.
            areas[i].Won = i < wonPrizes.Count && wonPrizes[i] == 1;
            areas[i].gameObject.SetActive(!areas[i].Won);
        }
    }

    public LuckyShotTargetArea GetTargetArea()
    {
        Vector3 offset = GameManager.Instance.ThePlayer.BallRigidbody.transform.position - transform.position;
        float distance = new Vector3(offset.x, 0f, offset.z).magnitude;
        for (int i = 1; i < areas.Count; i++)
        {
            // Ring i reaches out to i × RingWidth. With a RingWidth of 1.5, a ball 2.0 away skips
            // ring 1 (1.5) and lands in ring 2 (3.0). If ring 2 is won, the ball falls through to
            // ring 3 (4.5).
            if (!areas[i].Won && distance <= i * RingWidth)
            {
                return areas[i];
            }
        }
        // The ball lies beyond the last ring, or in won rings only.
        return null;
    }

    public LuckyShotTargetArea GetInnermostTargetArea()
    {
        for (int i = 1; i < areas.Count; i++)
        {
            if (!areas[i].Won) return areas[i];
        }
        // Every ring is won, so the cup area is the only one left.
        return areas[0];
    }

    public int IndexOf(LuckyShotTargetArea area)
    {
        return areas.IndexOf(area);
    }

    public void RemoveAreaAnimated(LuckyShotTargetArea area)
    {
        area.Won = true;
        area.gameObject.SetActive(false);
    }

    public void SetupPremiumParticles(bool enabled)
    {
        premiumParticles.SetActive(enabled);
    }

    public void PlayPremiumEffects()
    {
        SetupPremiumParticles(true);
    }

    public void PlayHoleParticle()
    {
        holeParticle.SetActive(true);
    }

    public void PlayBallEffectOnTargetArea(Vector3 position, int areaIndex)
    {
        PlayBallEffect(position);
    }

    public void PlayBallEffectOnRespawn(Vector3 position)
    {
        PlayBallEffect(position);
    }

    void PlayBallEffect(Vector3 position)
    {
        ballEffect.transform.position = position;
        ballEffect.SetActive(true);
    }

    public void StopAllBallEffects()
    {
        ballEffect.SetActive(false);
        holeParticle.SetActive(false);
    }
}
