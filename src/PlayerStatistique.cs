/*
 * Holds a player's consumable counts and upgrade levels, and returns per-level tuning values for
 * each upgrade. Designer-filled lists of UpgradeInfo give one entry per level. Two dictionaries
 * map each UpgradeButtonType to its list and to a current level, which is used as an index into
 * that list. LoadStatistics builds them from ObscuredPrefs, and ResetForDailyChallenge builds them
 * with fixed values. One of these must run before any getter, save or query, since the
 * dictionaries are created only there. Changes are written through SaveManager unless the
 * daily-challenge reset has turned saving off.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The asset menu entry lets designers create the instance whose per-level lists feed the getters
/// below.
/// </summary>
[CreateAssetMenu(fileName = "PlayerStatistique", menuName = "ScriptableObjects/PlayerStatistique", order = 1)]
public class PlayerStatistique : ScriptableObject {
    /// <summary>
    /// Gold and punching count are not serialized, so they hold only what a loader or an Add call
    /// puts in them; the counters below are still serialized, only hidden from the Inspector.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public int CurrentGold;
    [NonSerialized]
    [HideInInspector]
    public int CurrentPunchingLevel;
    [HideInInspector]
    public int CurrenShield;
    [HideInInspector]
    public int CurrentFuelBonus;
    [HideInInspector]
    public int CurrentCashMachin;
    [HideInInspector]
    public int CurrentEnergyDrink;
    [HideInInspector]
    public int CurrentRevive;

    /// <summary>
    /// Each list holds one UpgradeInfo per level, index 0 being level zero; getters read the data
    /// at the stored level, so a level must stay between 0 and Count - 1.
    /// </summary>
    [Header("Bonus")]
    public List<UpgradeInfo> CashMachinMulPerLevel;
    public List<UpgradeInfo> EnergyDrinkPerLevel;
    public List<UpgradeInfo> ShieldPerLevel;
    public List<UpgradeInfo> FuelBoostPerLevel;
    public List<UpgradeInfo> RevivePerLevel;

    [Header("Reactor")]
    public List<UpgradeInfo> ReactorPerLevel;
    public List<UpgradeInfo> ReactorAmpliPerLevel;

    [Header("Bottle")]
    public List<UpgradeInfo> BottlePerLevel;

    [Header("PwerUps")]
    public List<UpgradeInfo> MagnetorPerLevel;
    public List<UpgradeInfo> EclatorPerLevel;
    public List<UpgradeInfo> DestructorPerLevel;
    public List<UpgradeInfo> PropulsorPerLevel;
    public List<UpgradeInfo> MeteorPerLevel;
    public List<UpgradeInfo> EsquivPerLevel;
    public List<UpgradeInfo> InvadorPerLevel;

    [Header("Fuel")]
    public List<UpgradeInfo> FuelTankerPerLevel;
    public List<UpgradeInfo> FuelStarterPerLevel;
    public List<UpgradeInfo> FuelAmplificatorPerLevel;

    [Header("Jump")]
    public List<UpgradeInfo> StartJumpPerLevel;
    public List<UpgradeInfo> PunchingPerLevel;

    /// <summary>
    /// Type to per-level list; holds references to the serialized lists above, so edits to those
    /// lists show through here.
    /// </summary>
    private Dictionary<UpgradeButtonType, List<UpgradeInfo>> m_typeToInfo;
    /// <summary>
    /// Current level per type, used directly as an index into the matching list in m_typeToInfo.
    /// </summary>
    private Dictionary<UpgradeButtonType, int> m_typeToLevel;
    /// <summary>
    /// When false, SaveStatistics and SetBestRun write nothing; only the two loaders change it.
    /// </summary>
    private bool m_canSaveStats = true;

    /// <summary>
    /// Enters daily-challenge mode. Saving is switched off first, gold, drinks and revives keep
    /// their stored counts, and the other counters are zeroed. Both dictionaries are then rebuilt
    /// with fixed levels instead of stored ones. REACTOR and FUEL_TANKER start at level 1,
    /// REACTOR_AMPLI at its top level (4 for a five-entry list), and every other type at 0. Nothing
    /// here is saved, so stored progress is left as it was.
    /// </summary>
    public void ResetForDailyChallenge() {
        this.m_canSaveStats = false;
        this.CurrentGold = ObscuredPrefs.GetInt("Gold", 0);
        this.CurrentPunchingLevel = 0;
        this.CurrenShield = 0;
        this.CurrentFuelBonus = 0;
        this.CurrentCashMachin = 0;
        this.CurrentEnergyDrink = ObscuredPrefs.GetInt("Drink", 0);
        this.CurrentRevive = ObscuredPrefs.GetInt("Revive", 0);

        this.m_typeToInfo = new Dictionary<UpgradeButtonType, List<UpgradeInfo>>();
        this.m_typeToInfo.Add(UpgradeButtonType.REACTOR, this.ReactorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.REACTOR_AMPLI, this.ReactorAmpliPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.BOTTLE, this.BottlePerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.MAGNETOR, this.MagnetorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.ECLATOR, this.EclatorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.DESTRUCTOR, this.DestructorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.PROPULSOR, this.PropulsorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.METEOR, this.MeteorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.ESQUIVATOR, this.EsquivPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.INVADOR, this.InvadorPerLevel);

        this.m_typeToLevel = new Dictionary<UpgradeButtonType, int>();
        this.m_typeToLevel.Add(UpgradeButtonType.REACTOR, 1);
        // An empty list would give level -1, and GetReactorAmpli would then throw.
        this.m_typeToLevel.Add(UpgradeButtonType.REACTOR_AMPLI, ReactorAmpliPerLevel.Count - 1);
        this.m_typeToLevel.Add(UpgradeButtonType.BOTTLE, 0);
        this.m_typeToLevel.Add(UpgradeButtonType.MAGNETOR, 0);
        this.m_typeToLevel.Add(UpgradeButtonType.ECLATOR, 0);
        this.m_typeToLevel.Add(UpgradeButtonType.DESTRUCTOR, 0);
        this.m_typeToLevel.Add(UpgradeButtonType.PROPULSOR, 0);
        this.m_typeToLevel.Add(UpgradeButtonType.METEOR, 0);
        this.m_typeToLevel.Add(UpgradeButtonType.ESQUIVATOR, 0);
        this.m_typeToLevel.Add(UpgradeButtonType.INVADOR, 0);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_CASH, this.CashMachinMulPerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_CASH, 0);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_DRINK, this.EnergyDrinkPerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_DRINK, 0);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_REVIVE, this.RevivePerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_REVIVE, 0);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_SHIELD, this.ShieldPerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_SHIELD, 0);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_FUEL, this.FuelBoostPerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_FUEL, 0);

        this.m_typeToInfo.Add(UpgradeButtonType.FUEL_TANKER, this.FuelTankerPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.FUEL_START, this.FuelStarterPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.FUEL_AMPLI, this.FuelAmplificatorPerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.FUEL_TANKER, 1);
        this.m_typeToLevel.Add(UpgradeButtonType.FUEL_START, 0);
        this.m_typeToLevel.Add(UpgradeButtonType.FUEL_AMPLI, 0);

        this.m_typeToInfo.Add(UpgradeButtonType.STARTJUMP, this.StartJumpPerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.STARTJUMP, 0);

        this.m_typeToInfo.Add(UpgradeButtonType.PUNCHING_LEVEL, this.PunchingPerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.PUNCHING_LEVEL, 0);
    }

    /// <summary>
    /// Turns saving back on and rebuilds both dictionaries from stored values; keys read with an
    /// explicit default fall back to 0. The dictionaries are created anew before the three helpers
    /// run, because those use Add, which throws on a key already present. The helpers add disjoint
    /// keys, so their order does not matter. Calling this replaces any daily-challenge state.
    /// </summary>
    public void LoadStatistics() {
        this.m_canSaveStats = true;
        this.CurrentGold = ObscuredPrefs.GetInt("Gold", 0);
        this.CurrentPunchingLevel = ObscuredPrefs.GetInt("Punch", 0);
        this.CurrenShield = ObscuredPrefs.GetInt("Shield", 0);
        this.CurrentFuelBonus = ObscuredPrefs.GetInt("FuelBonus", 0);
        this.CurrentCashMachin = ObscuredPrefs.GetInt("Cash", 0);
        this.CurrentEnergyDrink = ObscuredPrefs.GetInt("Drink", 0);
        this.CurrentRevive = ObscuredPrefs.GetInt("Revive", 0);

        var reactorLevel = ObscuredPrefs.GetInt("ReactorLevel", 0);
        var reactorAmpliLevel = ObscuredPrefs.GetInt("ReactorAmpliLevel", 0);
        var bottleLevel = ObscuredPrefs.GetInt("BottleLevel", 0);
        int MagnetorLevel = ObscuredPrefs.GetInt("MAGNETOR");
        int DestructorLEvel = ObscuredPrefs.GetInt("DESTRUCTOR");
        int EnginLevel = ObscuredPrefs.GetInt("PROPULSOR");
        int MeteorLevel = ObscuredPrefs.GetInt("METEOR");
        int EsquivLevel = ObscuredPrefs.GetInt("ESQUIVATOR");

        this.m_typeToInfo = new Dictionary<UpgradeButtonType, List<UpgradeInfo>>();
        this.m_typeToInfo.Add(UpgradeButtonType.REACTOR, this.ReactorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.REACTOR_AMPLI, this.ReactorAmpliPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.BOTTLE, this.BottlePerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.MAGNETOR, this.MagnetorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.ECLATOR, this.EclatorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.DESTRUCTOR, this.DestructorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.PROPULSOR, this.PropulsorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.METEOR, this.MeteorPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.ESQUIVATOR, this.EsquivPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.INVADOR, this.InvadorPerLevel);

        this.m_typeToLevel = new Dictionary<UpgradeButtonType, int>();
        this.m_typeToLevel.Add(UpgradeButtonType.REACTOR, reactorLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.REACTOR_AMPLI, reactorAmpliLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.BOTTLE, bottleLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.MAGNETOR, MagnetorLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.DESTRUCTOR, DestructorLEvel);
        this.m_typeToLevel.Add(UpgradeButtonType.PROPULSOR, EnginLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.METEOR, MeteorLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.ESQUIVATOR, EsquivLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.ECLATOR, ObscuredPrefs.GetInt("ECLATOR"));
        this.m_typeToLevel.Add(UpgradeButtonType.INVADOR, ObscuredPrefs.GetInt("INVADOR"));
        this.LoadFuel();
        this.LoadStart();
        this.LoadBonus();
    }

    /// <summary>
    /// Adds the five bonus types with their stored levels, defaulting to 0; expects dictionaries
    /// freshly created by LoadStatistics.
    /// </summary>
    private void LoadBonus() {
        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_CASH, this.CashMachinMulPerLevel);
        var cashmachineLevel = ObscuredPrefs.GetInt("CashMachineLevel", 0);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_CASH, cashmachineLevel);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_DRINK, this.EnergyDrinkPerLevel);
        var energyDrinkLevel = ObscuredPrefs.GetInt("DrinkLevel", 0);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_DRINK, energyDrinkLevel);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_REVIVE, this.RevivePerLevel);
        var reviveLevel = ObscuredPrefs.GetInt("ReviveLevel", 0);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_REVIVE, reviveLevel);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_SHIELD, this.ShieldPerLevel);
        var shieldLevel = ObscuredPrefs.GetInt("ShieldLevel", 0);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_SHIELD, shieldLevel);

        this.m_typeToInfo.Add(UpgradeButtonType.BONUS_FUEL, this.FuelBoostPerLevel);
        var bonusFuelLevel = ObscuredPrefs.GetInt("BonusFuelLevel", 0);
        this.m_typeToLevel.Add(UpgradeButtonType.BONUS_FUEL, bonusFuelLevel);
    }

    /// <summary>
    /// "PunchingLevel" holds the upgrade level, separate from the "Punch" counter that
    /// LoadStatistics reads into CurrentPunchingLevel.
    /// </summary>
    private void LoadStart() {
        this.m_typeToInfo.Add(UpgradeButtonType.STARTJUMP, this.StartJumpPerLevel);
        var startJumpLevel = ObscuredPrefs.GetInt("StartJump", 0);
        this.m_typeToLevel.Add(UpgradeButtonType.STARTJUMP, startJumpLevel);

        this.m_typeToInfo.Add(UpgradeButtonType.PUNCHING_LEVEL, this.PunchingPerLevel);
        var punchingLevel = ObscuredPrefs.GetInt("PunchingLevel", 0);
        this.m_typeToLevel.Add(UpgradeButtonType.PUNCHING_LEVEL, punchingLevel);
    }

    /// <summary>
    /// Adds the three fuel types and their stored levels, each defaulting to 0.
    /// </summary>
    private void LoadFuel() {
        this.m_typeToInfo.Add(UpgradeButtonType.FUEL_TANKER, this.FuelTankerPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.FUEL_START, this.FuelStarterPerLevel);
        this.m_typeToInfo.Add(UpgradeButtonType.FUEL_AMPLI, this.FuelAmplificatorPerLevel);
        var tankerLevel = ObscuredPrefs.GetInt("TankerLevel", 0);
        var startFuelLevel = ObscuredPrefs.GetInt("StartFuelLevel", 0);
        var ampliFuelLevel = ObscuredPrefs.GetInt("AmpliFuelLevel", 0);
        this.m_typeToLevel.Add(UpgradeButtonType.FUEL_TANKER, tankerLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.FUEL_START, startFuelLevel);
        this.m_typeToLevel.Add(UpgradeButtonType.FUEL_AMPLI, ampliFuelLevel);
    }

    /// <summary>
    /// Writes every counter and every entry of m_typeToLevel under the same key names the loaders
    /// read. Returns at once in daily-challenge mode. A type missing from the dictionary throws
    /// KeyNotFoundException, and a NullReferenceException occurs if no loader has run.
    /// </summary>
    public void SaveStatistics() {
        if (!this.m_canSaveStats) {
            return;
        }

        SaveManager.SetInt("Shield", this.CurrenShield);
        SaveManager.SetInt("FuelBonus", this.CurrentFuelBonus);
        SaveManager.SetInt("Cash", this.CurrentCashMachin);
        SaveManager.SetInt("Drink", this.CurrentEnergyDrink);
        SaveManager.SetInt("Revive", this.CurrentRevive);
        SaveManager.SetInt("Gold", this.CurrentGold);
        SaveManager.SetInt("Punch", this.CurrentPunchingLevel);

        SaveManager.SetInt("ReactorLevel", this.m_typeToLevel[UpgradeButtonType.REACTOR]);
        SaveManager.SetInt("ReactorAmpliLevel", this.m_typeToLevel[UpgradeButtonType.REACTOR_AMPLI]);
        SaveManager.SetInt("BottleLevel", this.m_typeToLevel[UpgradeButtonType.BOTTLE]);

        SaveManager.SetInt("TankerLevel", this.m_typeToLevel[UpgradeButtonType.FUEL_TANKER]);
        SaveManager.SetInt("StartFuelLevel", this.m_typeToLevel[UpgradeButtonType.FUEL_START]);
        SaveManager.SetInt("AmpliFuelLevel", this.m_typeToLevel[UpgradeButtonType.FUEL_AMPLI]);
        SaveManager.SetInt("StartJump", this.m_typeToLevel[UpgradeButtonType.STARTJUMP]);
        SaveManager.SetInt("PunchingLevel", this.m_typeToLevel[UpgradeButtonType.PUNCHING_LEVEL]);

        SaveManager.SetInt("CashMachineLevel", this.m_typeToLevel[UpgradeButtonType.BONUS_CASH]);
        SaveManager.SetInt("ReviveLevel", this.m_typeToLevel[UpgradeButtonType.BONUS_REVIVE]);
        SaveManager.SetInt("DrinkLevel", this.m_typeToLevel[UpgradeButtonType.BONUS_DRINK]);
        SaveManager.SetInt("ShieldLevel", this.m_typeToLevel[UpgradeButtonType.BONUS_SHIELD]);
        SaveManager.SetInt("BonusFuelLevel", this.m_typeToLevel[UpgradeButtonType.BONUS_FUEL]); 
        
        SaveManager.SetInt("MAGNETOR", this.m_typeToLevel[UpgradeButtonType.MAGNETOR]);
        SaveManager.SetInt("DESTRUCTOR", this.m_typeToLevel[UpgradeButtonType.DESTRUCTOR]);
        SaveManager.SetInt("PROPULSOR", this.m_typeToLevel[UpgradeButtonType.PROPULSOR]);
        SaveManager.SetInt("METEOR", this.m_typeToLevel[UpgradeButtonType.METEOR]);
        SaveManager.SetInt("ESQUIVATOR", this.m_typeToLevel[UpgradeButtonType.ESQUIVATOR]);
        SaveManager.SetInt("ECLATOR", this.m_typeToLevel[UpgradeButtonType.ECLATOR]);
        SaveManager.SetInt("INVADOR", this.m_typeToLevel[UpgradeButtonType.INVADOR]);
    }

    /// <summary>
    /// Builds one line of labelled counters and levels for inspection without changing state; it
    /// reads the dictionaries, so a loader must have run.
    /// </summary>
    public string GetIntSavedDatas() {
        var sb = new StringBuilder();

        sb.Append("[Shield:" + this.CurrenShield.ToString() + "]");
        sb.Append("[FuelBonus:" + this.CurrentFuelBonus.ToString());
        sb.Append("[Cash:" + this.CurrentCashMachin.ToString());
        sb.Append("[Drink:" + this.CurrentEnergyDrink.ToString());
        sb.Append("[Revive:" + this.CurrentRevive.ToString());
        sb.Append("[Gold:" + this.CurrentGold.ToString());
        sb.Append("[Punch:" + this.CurrentPunchingLevel.ToString());

        sb.Append("[ReactorLevel:" + this.m_typeToLevel[UpgradeButtonType.REACTOR].ToString());
        sb.Append("[ReactorAmpliLevel:" + this.m_typeToLevel[UpgradeButtonType.REACTOR_AMPLI].ToString());
        sb.Append("[BottleLevel:" + this.m_typeToLevel[UpgradeButtonType.BOTTLE].ToString());

        sb.Append("[TankerLevel:" + this.m_typeToLevel[UpgradeButtonType.FUEL_TANKER].ToString());
        sb.Append("[StartFuelLevel:" + this.m_typeToLevel[UpgradeButtonType.FUEL_START].ToString());
        sb.Append("[AmpliFuelLevel:" + this.m_typeToLevel[UpgradeButtonType.FUEL_AMPLI].ToString());
        sb.Append("[StartJump:" + this.m_typeToLevel[UpgradeButtonType.STARTJUMP].ToString());
        sb.Append("[PunchingLevel:" + this.m_typeToLevel[UpgradeButtonType.PUNCHING_LEVEL].ToString());

        sb.Append("[CashMachineLevel:" + this.m_typeToLevel[UpgradeButtonType.BONUS_CASH].ToString());
        sb.Append("[ReviveLevel:" + this.m_typeToLevel[UpgradeButtonType.BONUS_REVIVE].ToString());
        sb.Append("[DrinkLevel:" + this.m_typeToLevel[UpgradeButtonType.BONUS_DRINK].ToString());
        sb.Append("[ShieldLevel:" + this.m_typeToLevel[UpgradeButtonType.BONUS_SHIELD].ToString());
        sb.Append("[BonusFuelLevel:" + this.m_typeToLevel[UpgradeButtonType.BONUS_FUEL].ToString());

        sb.Append("MAGNETOR:" + this.m_typeToLevel[UpgradeButtonType.MAGNETOR].ToString());
        sb.Append("DESTRUCTOR:" + this.m_typeToLevel[UpgradeButtonType.DESTRUCTOR].ToString());
        sb.Append("PROPULSOR:" + this.m_typeToLevel[UpgradeButtonType.PROPULSOR].ToString());
        sb.Append("METEOR:" + this.m_typeToLevel[UpgradeButtonType.METEOR].ToString());
        sb.Append("ESQUIVATOR:" + this.m_typeToLevel[UpgradeButtonType.ESQUIVATOR].ToString());
        return sb.ToString();
    }

    /// <summary>
    /// Returns six entries in fixed order: index 0 is always 1, then the magnetor, destructor,
    /// propulsor, meteor and esquivator levels. HasMagnetor and GetPowerCount rely on this order
    /// and on the leading 1.
    /// </summary>
    public List<int> GetPowerUpLevel() {
        var levels = new List<int>();
        levels.Add(1);
        levels.Add(this.m_typeToLevel[UpgradeButtonType.MAGNETOR]);
        levels.Add(this.m_typeToLevel[UpgradeButtonType.DESTRUCTOR]);
        levels.Add(this.m_typeToLevel[UpgradeButtonType.PROPULSOR]);
        levels.Add(this.m_typeToLevel[UpgradeButtonType.METEOR]);
        levels.Add(this.m_typeToLevel[UpgradeButtonType.ESQUIVATOR]);
        return levels;
    }

    /// <summary>
    /// Lists, in that same order, each of those five power-ups whose level is above 0.
    /// </summary>
    public List<PowerUpType> GetAvailablePowerUP() {
        var res = new List<PowerUpType>();
        if (this.m_typeToLevel[UpgradeButtonType.MAGNETOR] > 0) {
            res.Add(PowerUpType.Magnetor);
        }

        if (this.m_typeToLevel[UpgradeButtonType.DESTRUCTOR] > 0) {
            res.Add(PowerUpType.Destructor);
        }

        if (this.m_typeToLevel[UpgradeButtonType.PROPULSOR] > 0) {
            res.Add(PowerUpType.Propulsor);
        }

        if (this.m_typeToLevel[UpgradeButtonType.METEOR] > 0) {
            res.Add(PowerUpType.Meteor);
        }

        if (this.m_typeToLevel[UpgradeButtonType.ESQUIVATOR] > 0) {
            res.Add(PowerUpType.esquivator);
        }

        return res;
    }

    /// <summary>
    /// Index 1 is the magnetor level, because index 0 holds the fixed entry.
    /// </summary>
    public bool HasMagnetor() {
        return this.GetPowerUpLevel()[1] > 0;
    }

    /// <summary>
    /// True once the fuel tanker is above level 0; after ResetForDailyChallenge it is 1, so this
    /// returns true there.
    /// </summary>
    public bool HasFirstUpgrade() {
        return this.m_typeToLevel[UpgradeButtonType.FUEL_TANKER] > 0;
    }

    /// <summary>
    /// True when start jump is still at level 0 but may be raised. That needs a stored best wave of
    /// 1 or more and a start-jump list of at least two entries.
    /// </summary>
    public bool NeedStartJump() {
        return this.m_typeToLevel[UpgradeButtonType.STARTJUMP] == 0 && this.GetLockedUpgradeLevel(UpgradeButtonType.STARTJUMP) > 0;
    }

    /// <summary>
    /// Counts the positive entries and subtracts one for the fixed leading 1. For example, levels
    /// [1, 2, 0, 0, 1, 0] count 3, so this returns 2.
    /// </summary>
    public int GetPowerCount() {
        var powerLevel = this.GetPowerUpLevel();
        int count = 0;

        foreach (var level in powerLevel) {
            count += (level > 0) ? 1 : 0;
        }

        return count - 1;
    }

    /// <summary>
    /// Maps the power-up's type to an upgrade type through PlanetTools, then returns that list's
    /// data at the current level. An unmapped type throws KeyNotFoundException, and a level past
    /// the list end throws ArgumentOutOfRangeException.
    /// </summary>
    public float GetPowerUpDuration(BasePowerUP powerUp) {
        var type = PlanetTools.PowerUpToUpgrade(powerUp.PowerType);
        var infos = this.m_typeToInfo[type];
        return infos[this.m_typeToLevel[type]].data;
    }

    /// <summary>
    /// Gold is not clamped like the counters below, so a negative amount can take it under zero;
    /// each Add method saves at once.
    /// </summary>
    public void AddGold(int gold) {
        this.CurrentGold += gold;
        this.SaveStatistics();
    }

    /// <summary>
    /// Clamped at 0: with 2 shields, AddShield(-5) leaves 0.
    /// </summary>
    public void AddShield(int shield) {
        this.CurrenShield = Mathf.Max(0, this.CurrenShield + shield);
        this.SaveStatistics();
    }

    public void AddCashMachin(int machin) {
        this.CurrentCashMachin = Mathf.Max(0, this.CurrentCashMachin + machin);
        this.SaveStatistics();
    }

    public void AddFuelBonus(int count) {
        this.CurrentFuelBonus = Mathf.Max(0, this.CurrentFuelBonus + count);
        this.SaveStatistics();
    }

    public void AddEnergyDrink(int drink) {
        this.CurrentEnergyDrink = Mathf.Max(0, this.CurrentEnergyDrink + drink);
        this.SaveStatistics();
    }

    public void Addrevive(int revive) {
        this.CurrentRevive = Mathf.Max(0, this.CurrentRevive + revive);
        this.SaveStatistics();
    }

    /// <summary>
    /// Compares against the stored best rather than a field, and writes only a strictly larger
    /// progression while saving is enabled.
    /// </summary>
    public void SetBestRun(float progression) {
        var bestRun = ObscuredPrefs.GetFloat("BestRun", 0.0f);
        if (bestRun < progression && this.m_canSaveStats) {
            SaveManager.SetFloat("BestRun", progression);
        }
    }

    /// <summary>
    /// This and the getters below index a per-level list by the stored level; a level outside 0 to
    /// Count - 1 throws.
    /// </summary>
    public float GetReactorCharge() {
        return this.ReactorPerLevel[this.m_typeToLevel[UpgradeButtonType.REACTOR]].data;
    }

    public float GetReactorAmpli() {
        return this.ReactorAmpliPerLevel[this.m_typeToLevel[UpgradeButtonType.REACTOR_AMPLI]].data;
    }

    public float GetBottleCapacity() {
        return this.BottlePerLevel[this.m_typeToLevel[UpgradeButtonType.BOTTLE]].data;
    }

    /// <summary>
    /// Adds the bonus fuel value to the tanker's data: a tanker value of 100 and a bonus value of
    /// 20 give 120, or just 100 while no fuel bonus is held.
    /// </summary>
    public float GetFuelTankerCapacity() {
        var tanker = this.FuelTankerPerLevel[this.m_typeToLevel[UpgradeButtonType.FUEL_TANKER]].data;
        return tanker + this.GetBonusFuelLevel();
    }

    public float GetFuelStart() {
        return this.FuelStarterPerLevel[this.m_typeToLevel[UpgradeButtonType.FUEL_START]].data;
    }

    public float GetFuelAmplificator() {
        return this.FuelAmplificatorPerLevel[this.m_typeToLevel[UpgradeButtonType.FUEL_AMPLI]].data;
    }

    /// <summary>
    /// Adds a fixed 0.5 to the level data, so a data value of 2 returns 2.5.
    /// </summary>
    public float GetStartJumpData() {
        return this.StartJumpPerLevel[this.m_typeToLevel[UpgradeButtonType.STARTJUMP]].data + 0.5f;
    }

    /// <summary>
    /// With no cash machines held this returns 1.0, whatever the level.
    /// </summary>
    public float GetCurrentCash() {
        if (this.CurrentCashMachin == 0) {
            return 1.0f;
        }

        return this.CashMachinMulPerLevel[this.m_typeToLevel[UpgradeButtonType.BONUS_CASH]].data;
    }

    /// <summary>
    /// Returns 0 while no drinks are held, so the drink level has no effect until one is owned.
    /// </summary>
    public float GetCurrentDrinkBonus() {
        if (this.CurrentEnergyDrink == 0) {
            return 0.0f;
        }

        return this.EnergyDrinkPerLevel[this.m_typeToLevel[UpgradeButtonType.BONUS_DRINK]].data;
    }

    public float GetReviveLevel() {
        return this.RevivePerLevel[this.m_typeToLevel[UpgradeButtonType.BONUS_REVIVE]].data;
    }

    public float GetCurrentShieldLevel() {
        return this.ShieldPerLevel[this.m_typeToLevel[UpgradeButtonType.BONUS_SHIELD]].data;
    }

    /// <summary>
    /// Like GetCurrentDrinkBonus, returns 0 while the fuel bonus count is 0.
    /// </summary>
    public float GetBonusFuelLevel() {
        if (this.CurrentFuelBonus == 0) {
            return 0;
        }

        return this.FuelBoostPerLevel[this.m_typeToLevel[UpgradeButtonType.BONUS_FUEL]].data;
    }

    public float GetPunchingCoin() {
        return this.PunchingPerLevel[this.m_typeToLevel[UpgradeButtonType.PUNCHING_LEVEL]].data;
    }

    /// <summary>
    /// Stores the level, saves, then calls LoadStatistics, which rebuilds both dictionaries from
    /// stored values. There is no range check, so a level past the list end makes later getters
    /// throw. In daily-challenge mode the save is skipped, so the reload replaces the value set
    /// here and turns saving back on.
    /// </summary>
    public void SetLevel(UpgradeButtonType type, int i) {
        this.m_typeToLevel[type] = i;
        this.SaveStatistics();
        this.LoadStatistics();
    }

    public int GetUpgradeLevel(UpgradeButtonType type) {
        return this.m_typeToLevel[type];
    }

    /// <summary>
    /// Returns the highest level currently open. Start jump and punching are capped by the stored
    /// best wave: a best wave of 3 with a six-entry list gives min(3, 5) = 3. Other types return
    /// their full max, except that a type whose first entry has LockLevelZero and is still at level
    /// 0 returns 0. Reads infos[0], so the list must not be empty.
    /// </summary>
    public int GetLockedUpgradeLevel(UpgradeButtonType type) {
        if (type == UpgradeButtonType.STARTJUMP || type == UpgradeButtonType.PUNCHING_LEVEL) {
            return Mathf.Min(ObscuredPrefs.GetInt("BestWave"), this.GetMaxUpgradeLevel(type));
        }

        var max = this.GetMaxUpgradeLevel(type);

        var infos = this.GetUpgradesInfo(type);
        if (infos[0].LockLevelZero && this.GetUpgradeLevel(type) == 0) {
            return 0;
        }

        return max;
    }

    /// <summary>
    /// Count - 1, since level 0 is the first entry; an empty list gives -1.
    /// </summary>
    public int GetMaxUpgradeLevel(UpgradeButtonType type) {
        return this.m_typeToInfo[type].Count - 1;
    }

    public List<UpgradeInfo> GetUpgradesInfo(UpgradeButtonType type) {
        return this.m_typeToInfo[type];
    }

    /// <summary>
    /// For waves 1 to 8, reports each wave achievement up to min(wave, 6) at 100, so wave 4 reports
    /// the first four. It then stores the larger of the stored best and the given wave. Waves above
    /// 8 report and store nothing.
    /// </summary>
    public void SetBestWave(int wave) {
        if (wave <= 8) {
            if (wave >= 1) {
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_WAVE_1", 100);
            }

            if (wave >= 2) {
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_WAVE_2", 100);
            }

            if (wave >= 3) {
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_WAVE_3", 100);
            }

            if (wave >= 4) {
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_WAVE_4", 100);
            }

            if (wave >= 5) {
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_WAVE_5", 100);
            }

            if (wave >= 6) {
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_WAVE_6", 100);
            }

            SaveManager.SetInt("BestWave", Mathf.Max(ObscuredPrefs.GetInt("BestWave"), wave));
        }
    }

    /// <summary>
    /// The same stored value that GetLockedUpgradeLevel uses to cap start jump and punching.
    /// </summary>
    public int GetBestWave() {
        return ObscuredPrefs.GetInt("BestWave", 0);
    }
}
