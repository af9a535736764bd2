/*
 * Offers the power-up of this type once more than this many patterns were finished, while it is
 * not owned yet.
 */
using System;

[Serializable]
public class PowerupThreshold
{
    public PowerUpType type;
    public int level;
}
