/*
 * A click shows only the level background and hides the hub, garage and back backgrounds, whatever
 * was visible before.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChallengesBTN : MonoBehaviour
{
    public GameObject BG_Level;
    public GameObject BG_HUB;
    public GameObject BG_Garage;
    public GameObject BG_Back;

    public void OnClick()
    {
        BG_HUB.SetActive(false);
        BG_Level.SetActive(true);
        BG_Garage.SetActive(false);
        BG_Back.SetActive(false);
    }


}
