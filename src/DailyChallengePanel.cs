/*
 * Controls the daily-challenge panel. Initialise sets up the calendar. Activated shows or hides
 * the panel through its CanvasGroup and rebuilds the world progression bar as either daily or
 * regular. The game-start and jump callbacks fade the panel out, fade it back in, or destroy it.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;
using SA.Common.Models;
using SA.Common.Pattern;
using FMODUnity;

public class DailyChallengePanel : MonoBehaviour
{
    [Header("DailyChallenge")]
    public CalendarRoot CalendarRoot;
    public GameObject CalendarButton;
    World m_world;
    public void Initialise(Player player)
    {
        gameObject.SetActive(true);
        CalendarRoot.Initialise(player);
        CalendarButton.gameObject.SetActive(true);
    }

    public void OpenCalendar()
    {
        RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Tab_ClickOn_01");
        CalendarRoot.Open();
    }

    public void Activated(bool activated)
    {
        var cg = GetComponent<CanvasGroup>();
        cg.interactable = activated;
        cg.blocksRaycasts = activated;
        // Fades from the opposite alpha, so turning on goes 0 to 1 and turning off goes 1 to 0,
        // while interaction and raycasts switch at once.
        TweenAlpha.AddTween(gameObject, activated ? 0 : 1, activated ? 1 : 0, 0.25f).UnscaledTime = true;

        SetCompletion(activated);
    }

    public void OnGameStart()
    {
        var cg = GetComponent<CanvasGroup>();
        // interactable doubles as the visible flag, so the fade-out runs only once and
        // OnJumpCancel knows when to fade back in.
        if (cg.interactable)
        {
            cg.interactable = false;
            TweenAlpha.AddTween(gameObject, 1, 0, 0.25f).UnscaledTime = true;
        }
    }

    public void OnJumpCancel()
    {
        var cg = GetComponent<CanvasGroup>();
        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge
            && !cg.interactable)
        {
            cg.interactable = true;
            TweenAlpha.AddTween(gameObject, 0, 1, 0.25f).UnscaledTime = true;
        }
    }

    public void OnJumpConfirm()
    {
        Destroy(gameObject, 0.3f);
    }

    public void SetCompletion(bool daily)
    {
        // The World is looked up once and then cached.
        if(m_world == null) {
            m_world = FindObjectOfType<World>();
        }
        if (daily)
        {
            var daysDone = 0;
            // GetWeekProgression returns the week and fills daysDone, and BuildDaily needs both.
            var week = CalendarRoot.GetWeekProgression(out daysDone);
            m_world.ProgressionRoot.BuildDaily(week, daysDone);
        }
        else if(m_world.ProgressionRoot != null)
        {
            m_world.ProgressionRoot.BuildProgression();
        }
    }
}
