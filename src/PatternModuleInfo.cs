/*
 * Carries an integer ID for a pattern module.
 */
using UnityEngine;

// PATTERNS CONTAINER
public class PatternModuleInfo : MonoBehaviour
{
    public int ID;
}
