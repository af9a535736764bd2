/*
 * Plans the pattern sequence for a daily-challenge wave from a passed System.Random, so the same
 * seed gives the same plan. Initialise decides which slots carry fuel, picks a difficulty for each
 * slot and asks PatternManager for a matching pattern. GetNextPatternID reads that plan.
 * GetNextPatternBonus is a separate running-chance picker for fuel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

[Serializable]
public class DailyChallengeWave
{
    [HideInInspector]
    public int CoinValue = 1;
    [HideInInspector]
    public int CollectibleCount = 0;

    [Header("Patterns")]
    public List<DailyChallengeDifficultyRange> Difficulties;

    [Header("Fuel")]
    public int minCollectible = 2;
    public int maxCollectible = 8;

    //Data
    private List<PatternInfo> m_bonusByPatternID;
    private float m_fuelCurrentPercent;
    private float m_fuelSpawned;

    public void Initialise(System.Random r, PatternManager manager)
    {
        if (Difficulties.Count == 0)
            return;

        var totalPatternWithoutRedPortals = Difficulties.Count - 2;

        var toPickup = new List<BonusType>();

        // Falls in [min, max) because NextDouble is below 1; with 2 and 8 the count is 2 to 7.
        var collectibleCount = (int)(minCollectible + r.NextDouble() * (maxCollectible - minCollectible));
        // With 10 difficulties there are 8 free slots; with 5 fuel, 3 empty slots go in first and
        // the 5 fuel are inserted at random positions, giving 8 entries.
        var minCollectibleGap = (totalPatternWithoutRedPortals - collectibleCount);
        for (int j = 0; j < minCollectibleGap; j++)
        {
            var bonus = BonusType.NONE;
            toPickup.Insert((int)(r.NextDouble() * toPickup.Count), bonus);
        }
        for (int j = 0; j < collectibleCount; j++)
        {
            var bonus = BonusType.FUEL;
            var insertIndex = (int)(r.NextDouble() * toPickup.Count);

            //size of 3 : 1 star et 2 coins : reflect in Player !!
            CollectibleCount += 3;
            toPickup.Insert(insertIndex, bonus);
        }

        // One empty slot at the front and 10 - 8 - 1 = 1 at the end bring the plan to 10 entries,
        // one per Difficulties entry.
        toPickup.Insert(0, BonusType.NONE);
        for (int i = 0; i < Difficulties.Count - totalPatternWithoutRedPortals - 1; i++)
        {
            toPickup.Add(BonusType.NONE);
        }
        m_bonusByPatternID = new List<PatternInfo>();

        for (int i = 0; i < toPickup.Count; i++)
        {
            // MaxDifficulty + 1 because Random.Next excludes its upper bound.
            var difficulty = r.Next(Difficulties[i].MinDifficulty, Difficulties[i].MaxDifficulty + 1);

            m_bonusByPatternID.Add(manager.GetSpecificPattern(difficulty, r, toPickup[i]));
        }
    }


    public PatternInfo GetNextPatternID(int patternID)
    {
        // Past the end of the plan, the last planned pattern repeats.
        if (patternID >= m_bonusByPatternID.Count)
            return m_bonusByPatternID[m_bonusByPatternID.Count - 1];

        return m_bonusByPatternID[patternID];
    }

    public BonusType GetNextPatternBonus(System.Random r)
    {
        var totalPatternWithoutRedPortals = Difficulties.Count - 2;
        // The chance grows each call by the average fuel per free slot, (2+8)/2/8 = 0.625 with 10
        // difficulties, so adding a random [0,1) reaches 1 within two calls. A spawn resets the
        // chance, and spawns stop at maxCollectible.
        m_fuelCurrentPercent += ((minCollectible + maxCollectible) / 2f) * 1f / totalPatternWithoutRedPortals;

        var currentRandom = (float)(m_fuelCurrentPercent + r.NextDouble());

        if (currentRandom >= 1 && m_fuelSpawned < maxCollectible)
        {
            m_fuelCurrentPercent = 0;
            m_fuelSpawned++;
            return BonusType.FUEL;
        }

        return BonusType.NONE;
    }
}
