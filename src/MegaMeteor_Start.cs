/*
 * A jumper trigger whose Start flag picks its role: when set, it stops oxygen use, changes the
 * trail and enters meteor mode; otherwise it moves the player near the meteor and starts it.
 */
using UnityEngine;

public class MegaMeteor_Start : MonoBehaviour, IJumperCollider
{
    public MegaMeteor Meteor;
    public bool Start = true;

    public void OnCollid(Player player)
    {
        if (Start)
        {
            player.Bottle.ConsumeOxygen = false;
            player.PlayerTrail.ChangeTrailStat(3);

            player.EnterMegaMeteor(Meteor);
        }
        else
        {
            player.NearMegaMeteor(Meteor, Meteor.CameraOffset);

            Meteor.Initialize(player);
        }
    }
}
