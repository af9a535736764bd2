/*
 * Destroys itself on Awake; OnClic asks Purchaser to restore purchases.
 */
using UnityEngine;

public class RestorePurchase : MonoBehaviour
{
    public void Awake()
    {
        Destroy(gameObject);
    }
    public void OnClic()
    {
        Purchaser.instance.CallRestorePurchases();
    }
}
