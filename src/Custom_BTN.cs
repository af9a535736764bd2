/*
 * Click handler that hides the hub, level and back backgrounds and shows only the garage one.
 */
using UnityEngine;

public class Custom_BTN : MonoBehaviour
{
    public GameObject BG_Level;
    public GameObject BG_HUB;
    public GameObject BG_Garage;
    public GameObject BG_Back;
    public void OnClick()
    {
        BG_HUB.SetActive(false);
        BG_Level.SetActive(false);
        BG_Garage.SetActive(true);
        BG_Back.SetActive(false);
    }
}
