/*
 * Runs the assigned callback on the first player collision, then clears it, so later collisions do
 * nothing until it is assigned again.
 */
using UnityEngine;

public class EndPatterTrigger : MonoBehaviour, IJumperCollider
{
    [Header("Callback")]
    public System.Action OnCollidCallback;

    public void OnCollid(Player player)
    {
        if(OnCollidCallback != null)
        {
            OnCollidCallback();
            OnCollidCallback = null;
        }
    }
}
