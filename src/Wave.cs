/*
 * Design data of one world of the endless run (LevelControler.Waves): the difficulty of each
 * pattern slot, the coin value, the fuel budget and the asteroid belt before the next world.
 * Initialise deals the bonuses out over the pattern slots, as DailyChallengeWave does for the
 * daily run: maxFuel slots carry fuel (3 barrels each, hence GetWaveFuelMax = maxFuel x barrel x 3)
 * and one slot per power-up the player owns carries a power-up, at random places; the first slot
 * and the last one stay without a bonus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Wave
{
    public int CoinValue = 1;

    [Header("Patterns")]
    public List<int> Difficulties = new List<int>();

    [Header("Fuel")]
    public float maxFuel;

    [Header("HyperJump")]
    public int MeteorPerLine;
    public float FuelRemovedPerAsteroid;
    public int BeltCount;
    public int GoldPerLine;

    //Data
    private List<BonusType> m_bonusByPatternID;

    public void Initialise(int ownedPowerUpCount)
    {
        if (Difficulties.Count == 0)
            return;

        var totalPatternWithoutShip = Difficulties.Count - 2;

        var toPickup = new List<BonusType>();

        var fuelCount = (int)maxFuel;
        var gap = totalPatternWithoutShip - fuelCount - ownedPowerUpCount;
        for (int j = 0; j < gap; j++)
        {
            toPickup.Insert((int)(UnityEngine.Random.value * toPickup.Count), BonusType.NONE);
        }
        for (int j = 0; j < fuelCount; j++)
        {
            toPickup.Insert((int)(UnityEngine.Random.value * toPickup.Count), BonusType.FUEL);
        }
        for (int j = 0; j < ownedPowerUpCount; j++)
        {
            toPickup.Insert((int)(UnityEngine.Random.value * toPickup.Count), BonusType.POWERUP);
        }

        toPickup.Insert(0, BonusType.NONE);
        for (int i = 0; i < Difficulties.Count - totalPatternWithoutShip - 1; i++)
        {
            toPickup.Add(BonusType.NONE);
        }

        m_bonusByPatternID = toPickup;
    }

    /// <summary>
    /// The slot after the last pattern (index == Difficulties.Count, the ship) has no bonus of
    /// its own and gets the last slot's.
    /// </summary>
    public BonusType GetNextPatternBonus(int patternIndex)
    {
        if (patternIndex >= m_bonusByPatternID.Count)
            return m_bonusByPatternID[m_bonusByPatternID.Count - 1];

        return m_bonusByPatternID[patternIndex];
    }
}
