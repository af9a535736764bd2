/*
 * Passes a player contact on to the assigned HyperJumpAsteroid to handle.
 */
using UnityEngine;
public class HyperjumpAsteroidCollided : MonoBehaviour, IJumperCollider
{
    public HyperJumpAsteroid HyperJumpAsteroid;

    public void OnCollid(Player player)
    {
        HyperJumpAsteroid.OnCollid(player);
    }
}
