/*
 * Tags a pattern prefab with its roots, end target and the difficulty, bonus and power-up that
 * PatternManager sorts it by.
 */
using UnityEngine;

// PATTERNS CONTAINER
public class PatternInfo : MonoBehaviour
{
    public Transform EndTarget;
    public GameObject MobRoot;
    public GameObject CoinRoot;
    public GameObject PlanetRoot;

    [Header("Tags")]
    public int Difficulty;
    public BonusType Bonus;
    public PowerUpType PowerType;
    public bool Flippable = true;
}
