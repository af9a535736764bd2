/*
 * Finds the scene's pad elements, if there are any, and initialises them with the player.
 */
using UnityEngine;

public class PadStartUI : MonoBehaviour
{
    [HideInInspector]
    public PadElements PadElements;

    public void Initialise(Player player)
    {
        PadElements = FindObjectOfType<PadElements>();
        if(PadElements != null)
            PadElements.Initialise(player);
    }
}
