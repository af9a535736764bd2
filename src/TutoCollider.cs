/*
 * Triggers one of four tutorial steps, chosen by ID, when the player touches this collider: jump,
 * fuel, reactor or death. Each step places, stops or freezes the player, writes a text key into
 * the shared tutorial canvas found by tag, and shows the tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutoCollider : MonoBehaviour, IJumperCollider
{

    public int ID;
    private TutoCanvas m_tutoCanvas;

    public void Awake()
    {
        m_tutoCanvas = GameObject.FindGameObjectWithTag("TutoCanvas").GetComponent<TutoCanvas>();
        m_tutoCanvas.Group.alpha = 0;
    }

    public void OnCollid(Player player)
    {
        // IDs outside 0 to 3 do nothing.
        switch (ID)
        {
            case 0:
                OnJumpTuto(player);
                break;

            case 1:
                FuelTuto(player);
                break;

            case 2:
                ReactorTuto(player);
                break;

            case 3:
                DeathTuto(player);
                break;
        }

    }


    void OnJumpTuto(Player player)
    {
        // The player is snapped to this collider's position and rotation and stops rotating while
        // the tap tip shows.
        player.transform.position = transform.position;
        player.transform.rotation = transform.rotation;
        m_tutoCanvas.Tips.text = "TUTO_JMP";
        m_tutoCanvas.Appears(true);
        OnStopRotation(player);
    }

    void FuelTuto(Player player)
    {
        player.transform.position = transform.position;
        player.transform.rotation = transform.rotation;

        m_tutoCanvas.Tips.text = "TUTO_PILE";
        m_tutoCanvas.Appears(true);
        OnStopRotation(player);
    }

    void OnStopRotation(Player player)
    {
        player.StopRotation();
    }

    void ReactorTuto(Player player)
    {
        // Oxygen use is switched off and the player is frozen while the reactor tip points with
        // the arrow rather than the hand.
        player.Bottle.ConsumeOxygen = false;
        player.transform.rotation = transform.rotation;
        m_tutoCanvas.Tips.text = "TUTO_REACTOR";
        m_tutoCanvas.Appears(false, false);
        player.Freeze();

    }

    void DeathTuto(Player player)
    {
        player.Bottle.Empty();

        // Time is paused right after the coroutine starts, so its delay uses real time; the tip
        // then appears half a second later with the pointing hand.
        StartCoroutine(DeathRoutine(player));
        TimeManager.instance.SetTimeScale(0, float.MaxValue);

    }

    private IEnumerator DeathRoutine(Player player)
    {
        yield return new WaitForSecondsRealtime(0.5f);



        m_tutoCanvas.Tips.text = "TUTO_DEATH";
        m_tutoCanvas.Appears(false);
    }


}
