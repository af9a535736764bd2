/*
 * Drives the daily-challenge button. It shows a countdown to the next day on the clock from
 * DailyChallengeManager.GetUTC7Date, refreshed every second. On click it either goes straight to
 * World.OnDailyClic or first runs a time-cheating check. A detected cheat or a failed check shows
 * a translated popup instead.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using CodeStage.AntiCheat.Detectors;

public class DailyChallengeUIBtn : MonoBehaviour
{
    public GameObject Root;
    public Text DailyChallengeTimerText;
    public Popup popupPrefab;

    public bool UseCheck;
    private World m_world;

    public void Initialise(Player player)
    {
        m_world = FindObjectOfType<World>();

        //hide daily if the player don't have reach level 3 yet
        if (player.Charac.GetBestWave() < 2)
        {
            Root.SetActive(false);
            DailyChallengeTimerText.gameObject.SetActive(false);
        }

        InvokeRepeating("UpdateDailyChallengeCountdown", 0, 1);

        // A saved daily-challenge game mode re-enters the challenge at once.
        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            OnClic();
        }
    }

    void UpdateDailyChallengeCountdown()
    {
        var normalizedDateTime = DailyChallengeManager.GetUTC7Date();
        var endOfToday = normalizedDateTime.Date.AddDays(1);
        var remainingTime = endOfToday - normalizedDateTime;
        // The separator blinks: odd seconds show a colon and even seconds a space. For example, at
        // 23:15:31 the remaining 0:44:29 has odd seconds, giving 00:44 with a colon; hours never
        // go past 23.
        var sep = remainingTime.Seconds % 2 == 1 ? ":" : " ";
        DailyChallengeTimerText.text = string.Format("{0:D2}" + sep + "{1:D2}", remainingTime.Hours, remainingTime.Minutes);
    }

    public void OnClic()
    {
        TweenScale.AddTween(Root, Vector3.one * 0.8f, Vector3.one * 1f, 0.15f).UnscaledTime = true;
        if (UseCheck)
        {
            ValidateClic();
        }
        else
        {
            Handheld.StartActivityIndicator();
            // A click while a check is already running does not start another one.
            if (!TimeCheatingDetector.Instance.IsCheckingForCheat)
            {
                _clicked = true;
                TimeCheatingDetector.Instance.ForceCheck(TimeCheatingCallBack, () =>
                {
                    // The error callback counts a failed check as cheating.
                    TimeCheatingCallBack(true);
                });
            }
        }
    }

    bool _clicked;

    private void TimeCheatingCallBack(bool cheating)
    {
        Handheld.StopActivityIndicator();
        _clicked = false;

        if (cheating)
        {
            var p = Instantiate(popupPrefab);
            p.MessageLabel.text = TranslationBase.Instance.GetTranslationFor("NO_DAILY_CHALLENGE");
            p.Open();

            p.SetAdMode(PopupStyle.SINGLE_BUTTON);
        }
        else
        {
            ValidateClic();
        }
    }

    public void ValidateClic()
    {
        Handheld.StopActivityIndicator();

        if (m_world == null)
        {
            m_world = FindObjectOfType<World>();
        }

        if (m_world != null)
        {
            m_world.OnDailyClic();
        }
    }
}
