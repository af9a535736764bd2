/*
 * Holds a designer-editable list of level ambiances, each with a probability, a distance, and sky
 * gradient top and bottom colours and offsets.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AmbianceData", menuName = "ScriptableObjects/Ambiance", order = 1)]
public class AmbianceData : ScriptableObject
{
    public Ambiance[] ambiances;

    [System.Serializable]
    public struct Ambiance
    {
        public int probability;
        public float distance;
        public Color topColor;
        public Color bottomColor;
        public float topOffset;
        public float bottomOffset;
    }
}
