/*
 * Forwards any jumper contact to the player's hyperjump safe-area handling.
 */
using UnityEngine;

public class HyperjumpSafeArea : MonoBehaviour, IJumperCollider
{
    public void OnCollid(Player player)
    {
        player.HyperjumpSafeArea();
    }
}
