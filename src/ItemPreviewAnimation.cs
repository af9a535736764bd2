/*
 * On jumper contact, tells the player to consume items and destroys this pickup.
 */
using UnityEngine;

public class ItemPreviewAnimation : MonoBehaviour, IJumperCollider
{
    public void OnCollid(Player player)
    {
        player.ConsumeItems();
        Destroy(gameObject);
    }
}
