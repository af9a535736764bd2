/*
 * Hands a player contact to the HyperjumpMeteor set in MeteorRoot.
 */
using UnityEngine;

public class HyperjumpMeteorCollide : MonoBehaviour,IJumperCollider
{
    
    public HyperjumpMeteor MeteorRoot;
    public void OnCollid(Player player)
    {
        MeteorRoot.OnCollid(player);
    }
}
