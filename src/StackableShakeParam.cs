/*
 * One camera shake for StackableShake: after delay seconds, each enabled axis moves by Perlin noise
 * read along the row given by its seed, at frequency samples a second and up to amplitude units,
 * fading out to nothing over duration seconds. A struct, so that StackableShakeController can give a
 * copy fresh seeds without touching the asset.
 */
using System;
using UnityEngine;

[Serializable]
public struct StackableShakeParam
{
    public float delay;
    public float duration;
    public float amplitude;
    public float frequency;

    public bool randomSeed;
    public bool enableX;
    public bool enableY;
    public bool enableZ;
    public Vector3 seed;
}
