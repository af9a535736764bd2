/*
 * Power-up subclass that only adds a tunable burst radius, defaulting to 1.0.
 */
using UnityEngine;

public class Eclator : BasePowerUP
{
    public float BurstRadius = 1.0f;
}
