/*
 * Keeps the set of particle types marked as stopped. Stopping adds a type and playing removes it,
 * and repeated calls leave the set unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Which kinds of UI particles are playing.</summary>
public class UIParticlesManager : MonoBehaviour
{
    public HashSet<ParticleType> Stopped { get; private set; } = new HashSet<ParticleType>();

    public void StopAllParticles(ParticleType type)
    {
        Stopped.Add(type);
    }

    public void PlayAllParticles(ParticleType type)
    {
        Stopped.Remove(type);
    }
}

public enum ParticleType
{
    Shop,
    LuckyShot
}
