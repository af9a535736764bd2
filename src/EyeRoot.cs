/*
 * Sets the eye sprite and tint on a sprite renderer. For a random eye it picks uniformly among
 * index 0 and every index whose saved Eyes_ flag is set, for example Eyes_003 for index 3.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EyeRoot : MonoBehaviour
{
    public SpriteRenderer EyesSpriteRenderer;
    public List<Sprite> Eyes;

    public void SetEye(int eyeId,bool isRandom)
    {
        if (isRandom)
        {
            List<int> eyesIndex = new List<int>();
            for (int i = 0; i < Eyes.Count; i++)
            {
                bool ownsEyes = ObscuredPrefs.GetBool("Eyes_" + string.Format("{0:D3}", i));
                if (i == 0 || ownsEyes)
                {
                    eyesIndex.Add(i);
                }
            }

            eyeId = eyesIndex[Random.Range(0, eyesIndex.Count)];
        }

        EyesSpriteRenderer.sprite = Eyes[eyeId];
    }

    public void SetColor(Color eyeColor)
    {
        EyesSpriteRenderer.color = eyeColor;
    }
}
