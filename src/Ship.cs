/*
 * On collision, lands the player on this ship's collider and snaps them to the launching pad.
 */
using UnityEngine;

public class Ship : Planet, IJumperCollider
{
    public Transform LaunchingPad;

    public override void OnCollid(Player player)
    {
        player.LandOnShip(GetComponent<CircleCollider2D>());
        player.transform.position = LaunchingPad.position;
    }
}
