/*
 * Serializable holder for an array of particle systems, editable in the Inspector as a nested
 * field.
 */
using UnityEngine;

[System.Serializable]
public class pSystems
{
    public ParticleSystem[] emitters;
}
