/*
 * Asset holding one shake parameter set, created from the ScriptableObjects menu and listed by
 * StackableShakeController.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StackableShakeData", menuName = "ScriptableObjects/StackableShake", order = 0)]
public class StackableShakeData : ScriptableObject
{
    public StackableShakeParam stackableShakeParam;
}
