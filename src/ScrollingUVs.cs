/*
 * Scrolls the renderer's main texture offset by uvAnimationRate per second, starting from a random
 * horizontal offset. The offset keeps advancing even while the renderer is disabled.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    string textureName = "_MainTex";

    Vector2 uvOffset = Vector2.zero;
    void Awake()
    {
        // On commence a un index pseudo aléatoire
        uvOffset.x = Random.Range(0f, 1f);

    }
    void LateUpdate()
    {
        uvOffset += (uvAnimationRate * Time.deltaTime);
        if (GetComponent<Renderer>().enabled)
        {
            GetComponent<Renderer>().material.SetTextureOffset(textureName, uvOffset);
        }
    }
}
