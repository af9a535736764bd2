/*
 * Plays or stops every particle system of an inspector array; empty slots are skipped.
 */
using UnityEngine;

public static class FXsUtilities
{
    public static void Play(ParticleSystem[] systems)
    {
        foreach (ParticleSystem system in systems)
        {
            if (system != null)
            {
                system.Play();
            }
        }
    }

    public static void Stop(ParticleSystem[] systems)
    {
        foreach (ParticleSystem system in systems)
        {
            if (system != null)
            {
                system.Stop();
            }
        }
    }
}
