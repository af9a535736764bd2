/*
 * Serializable record of an upgrade's type, value, cost and level-zero lock flag.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeInfo
{
    public UpgradeButtonType Type;
    public float data;
    public int Cost;
    public bool LockLevelZero;
}
