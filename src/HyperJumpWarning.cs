/*
 * Relays a player's collision with this zone to the linked meteor, passing the player along so the
 * meteor can show its warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class HyperJumpWarning : MonoBehaviour, IJumperCollider {
    public HyperjumpMeteor MeteorRoot;

    public void OnCollid(Player player) {
        MeteorRoot.OnWarn(player);
    }
}
