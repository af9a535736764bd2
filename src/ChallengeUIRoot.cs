/*
 * Drives the challenge panel's cards, star row, level number and blazon pair from the player's
 * ChallengeManager. Initialise collects the child ChallengeCard and ChallengeStarUI components,
 * then BuildCards and InitializeLevel draw the current state. ChallengeCompletRoutine walks the
 * cards in order. For each challenge whose count reached its threshold, it plays the completion
 * animation, fills stars one by one through BuildLevelCoroutine (which handles level-ups, blazons
 * and loot boxes), grants gold, collects the challenge and later refills the emptied slots.
 * Rejecting a card goes through OnRejectAsked, OnRejectConfirmed and RejectChallenge, which keep a
 * one-day cooldown in ObscuredPrefs under NextReject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;

public class ChallengeUIRoot : MonoBehaviour
{

    [Header("Level")]
    public Text LevelText;
    public GameObject StarRoot;

    public GameObject LevelStarFX;
    public ParticleSystem[] LevelUpFX;
    public ParticleSystem[] LevelUpNumberFX;

    public ParticleSystem[] BlazonFX;
    [System.Serializable]
    public struct Blazon
    {
        public Sprite sprite;
        public int level;
    }
    /// <summary>
    /// Expected in ascending level order; entry i is shown from Blazons[i].level up to the next
    /// entry's level. A null sprite hides both blazon images.
    /// </summary>
    public Blazon[] Blazons;

    public Image blazonL;
    public Image blazonR;

    public List<ChallengeToSprite> SpriteList;

    /// <summary>
    /// Raised with the owning player after a rejected challenge has been replaced and redrawn.
    /// </summary>
    public System.Action<Player> OnChallengeChange;
    /// <summary>
    /// Asked to show a prompt with a message, a confirm action and a cancel action. ReloadRequest
    /// invokes it directly, so it has to be assigned first; ChallengeViewPanel.Initialise does
    /// this.
    /// </summary>
    public System.Action<string, System.Action, System.Action> OnRejectAsked;

    /// <summary>
    /// Passed to every card through AllowReload on each build, so a change takes effect on the next
    /// RebuildCards.
    /// </summary>
    [HideInInspector]
    public bool CanReload = false;

    /// <summary>
    /// Card waiting for the reject prompt's answer; OnRejectConfirmed clears it after handling it.
    /// </summary>
    private ChallengeCard m_rejectCard;

    private Player m_player;
    private List<ChallengeCard> m_cards;

    private ChallengeStarUI[] m_stars;

    /// <summary>
    /// Set by a press during the completion sequence. Once true, SkipableWaitCoroutine returns at
    /// once until Initialise clears it.
    /// </summary>
    private bool m_skipped = false;

    /// <summary>
    /// True only while ChallengeCompletRoutine runs; it gates the press-to-skip check in Update.
    /// </summary>
    private bool m_inEnding = false;

    public void Initialise(Player player)
    {
        m_player = player;

        // Cards are matched to challenges by their order in the hierarchy: child card i shows
        // ChallengeManager.GetChallengeAt(i).
        m_cards = GetComponentsInChildren<ChallengeCard>().ToList();
        for (int i = 0; i < m_cards.Count; i++)
            m_cards[i].Initialise(this);
        // Star slots are reused for every level; InitializeStars hides the ones beyond the current
        // level's threshold.
        m_stars = StarRoot.GetComponentsInChildren<ChallengeStarUI>();

        m_inEnding = false;
        m_skipped = false;

        BuildCards();
        InitializeLevel();
    }

    public void RebuildCards(bool initialValue = false)
    {
        BuildCards(initialValue);
    }

    private void BuildCards(bool initialValue = false)
    {
        for (int i = 0; i < m_cards.Count; i++)
            BuildCard(i, initialValue);
    }

    private void BuildCard(int i, bool initialValue = false)
    {
        // ResetVisual and AllowReload follow SetData, so a slot reused after a collect or reject
        // starts from a fresh look.
        m_cards[i].SetData(m_player.ChallengeManager.GetChallengeAt(i), initialValue);
        m_cards[i].ResetVisual();
        m_cards[i].AllowReload(CanReload);

    }

    /// <summary>
    /// Returns the sprite of the first SpriteList entry whose Action matches, otherwise the first
    /// entry's sprite; with an empty SpriteList that fallback throws.
    /// </summary>
    public Sprite GetChallengeVisual(ChallengeAction Action)
    {
        foreach (ChallengeToSprite data in SpriteList)
        {
            if (data.Action == Action)
                return data.Sprite;
        }

        return SpriteList[0].Sprite;
    }

    /// <summary>
    /// Uses the same sprite selection as SetBlazon, without the delay or effect; it is used when
    /// drawing the level statically.
    /// </summary>
    private void InitializeBlazon(int level)
    {
        int blazonIndex = GetBlasonIndex(level);

        if (Blazons[blazonIndex].sprite != null)
        {
            blazonL.enabled = true;
            blazonR.enabled = true;
            blazonL.sprite = Blazons[blazonIndex].sprite;
            blazonR.sprite = Blazons[blazonIndex].sprite;
        }
        else
        {
            blazonL.enabled = false;
            blazonR.enabled = false;
        }
    }

    private IEnumerator SetBlazon(int level, bool playFX)
    {
        int blazonIndex = GetBlasonIndex(level);

        if (Blazons[blazonIndex].sprite != null)
        {
            blazonL.enabled = true;
            blazonR.enabled = true;
            blazonL.sprite = Blazons[blazonIndex].sprite;
            blazonR.sprite = Blazons[blazonIndex].sprite;
        }
        else
        {
            blazonL.enabled = false;
            blazonR.enabled = false;
        }

        // The effect plays only when the level has just crossed into a new blazon band. For
        // example, with bands at 0, 5 and 10, going from level 4 to 5 moves the index from 0 to 1.
        // The effect follows a skipable 0.25 s wait.
        if (playFX && blazonIndex > GetBlasonIndex(level - 1))
        {
            yield return SkipableWaitCoroutine(0.25f);
            FXsUtilities.Play(BlazonFX);
        }
    }

    /// <summary>
    /// Returns the entry before the first later entry whose level is above the given level. With
    /// levels 0, 5 and 10, level 3 gives 0, level 7 gives 1, and level 12 gives Length - 1 = 2.
    /// Blazons[0].level is never read.
    /// </summary>
    private int GetBlasonIndex(int level)
    {
        int blazonIndex = Blazons.Length - 1;
        for (int i = 1; i < Blazons.Length; i++)
        {
            if (level < Blazons[i].level)
            {
                blazonIndex = i - 1;
                break;
            }
        }

        // Only reachable with an empty array, where Length - 1 is -1.
        if (blazonIndex < 0)
            blazonIndex = 0;

        return blazonIndex;
    }

    private void InitializeLevel()
    {
        int stars = 0;
        // GetLevel returns the level and, through stars, how many stars are already earned inside
        // it.
        int level = m_player.ChallengeManager.GetLevel(out stars);
        InitializeBlazon(level);
        LevelText.text = level.ToString();

        int starsThreshold = m_player.ChallengeManager.GetStarForLevel(level);

        InitializeStars(starsThreshold, stars);
    }

    /// <summary>
    /// Lights starToAdd stars one at a time after previousLevelStar, rolling over into new levels.
    /// Example: with threshold 3, previousLevelStar 2 and starToAdd 2, i = 0 lights slot 2, which
    /// is threshold - 1. The level then goes up and lastLevelupIndex becomes 1, so i = 1 lights
    /// slot 0 + 1 - 1 = 0 of the new level.
    /// </summary>
    private IEnumerator BuildLevelCoroutine(int level, int previousLevelStar, int starToAdd)
    {
        int starLevelThreshold = m_player.ChallengeManager.GetStarForLevel(level);

        InitializeStars(starLevelThreshold, previousLevelStar);
   
        int lastLevelupIndex = 0;
        for (int i = 0; i < starToAdd; i++)
        {
            // Slot within the current level: the stars already held, plus this one, minus the
            // stars spent before the last level-up.
            int levelStar = previousLevelStar + i - lastLevelupIndex;
            m_stars[levelStar].Completed.gameObject.SetActive(true);

            Instantiate(LevelStarFX, m_stars[levelStar].transform.position, Quaternion.identity);
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_BigStar_01");
            yield return new WaitForSeconds(0.15f);

            // The last slot of the level is filled: step the level, fetch the next threshold and
            // restart the row empty.
            if (levelStar == starLevelThreshold - 1)
            {
                level++;
                starLevelThreshold = m_player.ChallengeManager.GetStarForLevel(level);
                previousLevelStar = 0;
                lastLevelupIndex = i + 1;

                FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_LevelUp_01");
                FXsUtilities.Play(LevelUpFX);
                // The level-up steps wait in real time, while the per-star wait above uses scaled
                // time.
                yield return new WaitForSecondsRealtime(1f);

                FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_Square_Apparition_01");
                FXsUtilities.Play(LevelUpNumberFX);
                LevelText.text = level.ToString();
                yield return SetBlazon(level, true);

                yield return new WaitForSecondsRealtime(0.5f);
                // Each level-up grants one loot box through these two player calls.
                m_player.OnConsumeItem(ItemConsumeType.LOOTBOX);
                m_player.RunInformation.AddLootBox();

                yield return new WaitForSecondsRealtime(1f);

                // Redraws the row for the new level with no completed stars, because
                // previousLevelStar was reset to 0.
                InitializeStars(starLevelThreshold, previousLevelStar);
            }
        }
    }

    /// <summary>
    /// Shows the first starCount slots and marks the first completedStarCount of them as filled.
    /// </summary>
    private void InitializeStars(int starCount, int completedStarCount)
    {
        for (int i = 0; i < m_stars.Length; i++)
        {
            ChallengeStarUI star = m_stars[i];
            star.gameObject.SetActive(i < starCount);
            star.Completed.gameObject.SetActive(i < completedStarCount);
        }
    }

    /// <summary>
    /// Needs the challenge counts to be up to date before it runs. previousTotalStar is the star
    /// total before the current card's reward, so BuildLevelCoroutine starts from the level held
    /// before collecting. The total is refreshed after each CollectChallengeAt, so the next card
    /// animates from the new total.
    /// </summary>
    public IEnumerator ChallengeCompletRoutine()
    {
        m_inEnding = true;

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        int previousTotalStar = m_player.ChallengeManager.StarCount;

        List<int> CardsToBuild = new List<int>();

        for (int i = 0; i < m_cards.Count; i++)
        {
            ChallengeCard card = m_cards[i];
            Challenge challenge = m_player.ChallengeManager.GetChallengeAt(i);

            yield return card.FillGauge();
            // Cards below their threshold only get the gauge fill and keep their challenge.
            if (challenge.curentDataCount >= challenge.Data.Datatreshold)
            {
                int starWon = challenge.Data.StarReward;

                int previousLevelStar = 0;
                int previousLevel = m_player.ChallengeManager.GetLevel(out previousLevelStar, previousTotalStar);

                yield return card.CompletionAnim();
                yield return BuildLevelCoroutine(previousLevel, previousLevelStar, starWon);
                yield return card.GoldTextCoroutine();
                // Gold is added after the gold text animation. The challenge is collected only
                // after the star animation has used the old total.
                m_player.Charac.AddGold(challenge.Data.RewardGold);

                m_player.ChallengeManager.CollectChallengeAt(i);
                previousTotalStar = m_player.ChallengeManager.StarCount;

                Transform t = card.transform;
                float lerpTimer = 0f;
                float MaxTimer = 0.2f;
                // Shrinks the card over 0.2 s of unscaled time, since lerpTimer gains
                // unscaledDeltaTime / 0.2 per frame. The last Lerp runs with a value below 1, so
                // the scale is snapped to zero afterwards.
                while (lerpTimer < 1f)
                {
                    t.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, lerpTimer);
                    yield return wait;
                    lerpTimer += Time.unscaledDeltaTime / MaxTimer;
                }
                t.localScale = Vector3.zero;
                FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_Square_Disparition_01");

                // Collected slots are refilled only after the whole pass, one after another in
                // card order.
                CardsToBuild.Add(i);

            }
        }

        for (int i = 0; i < CardsToBuild.Count; i++)
        {
            int index = CardsToBuild[i];

            // BuildCard reads whatever challenge the manager now holds at this index.
            BuildCard(index);

            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_Square_Apparition_01");

            Transform t = m_cards[index].transform;
            float lerpTimer = 0f;
            float MaxTimer = 0.2f;
            while (lerpTimer < 1f)
            {
                t.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, lerpTimer);
                yield return wait;
                lerpTimer += Time.unscaledDeltaTime / MaxTimer;
            }
            t.localScale = Vector3.one;
        }

        m_inEnding = false;
    }

    /// <summary>
    /// Waits up to duration seconds of unscaled time, checked at the end of each frame, and stops
    /// early once m_skipped is set.
    /// </summary>
    public IEnumerator SkipableWaitCoroutine(float duration)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        float timer = 0;
        while (timer < duration)
        {
            if (m_skipped)
                break;
            yield return wait;
            timer += Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// Remembers the card and asks for confirmation; only the confirm path acts on it, and the
    /// cancel action is null.
    /// </summary>
    public void ReloadRequest(ChallengeCard challengeCard)
    {
        m_rejectCard = challengeCard;

        OnRejectAsked("Do you want to reset Challenge?", OnRejectConfirmed, null);
    }

    public void OnRejectConfirmed()
    {

        // A NextReject date still in the future means the daily cooldown is active, and that case
        // is reported to both event logs as a not-accepted ad. A missing key defaults to
        // DateTime.MinValue, so the check is false.
        if(DateTime.Parse(ObscuredPrefs.GetString("NextReject", DateTime.MinValue.ToString())) > DateTime.Now)
        {
            Analytics.CustomEvent("OnAd", new Dictionary<string, object>()
            {
                {"BotCount", ObscuredPrefs.GetInt("BotCount",0).ToString()},
                {"Accepted", false },
                {"Source", "Challenge" },
                {"Gold", m_player.Charac.CurrentGold},
                {"level", m_player.Charac.GetBestWave()},
                {"ChallengeSwap",  string.Empty}
            });

            Facebook.Unity.FB.LogAppEvent(
              "ad_accepted",
              parameters: new Dictionary<string, object>()
              {
                      { Facebook.Unity.AppEventParameterName.ContentID, "OnAd" },
                      { Facebook.Unity.AppEventParameterName.Description, "Rewarded Ad accepted" },
                      { Facebook.Unity.AppEventParameterName.Success, "false" },
              });
        }


        // Finds the index of the stored card; the reject runs whether or not the cooldown check
        // above matched.
        for (int i = 0; i < m_cards.Count; i++)
        {
            ChallengeCard challengeCard = m_cards[i];
            if (m_rejectCard == challengeCard)
            {
                StartCoroutine(RejectChallenge(i));
            }
        }

        m_rejectCard = null;
    }

    private IEnumerator RejectChallenge(int i)
    {
        // Starts a one-day cooldown only when none is active, so a reject during a cooldown does
        // not extend it.
        if(DateTime.Parse(ObscuredPrefs.GetString("NextReject", DateTime.MinValue.ToString())) < DateTime.Now)
        {
            ObscuredPrefs.SetString("NextReject", DateTime.Now.AddDays(1).ToString());
        }

        // The manager changes the challenge first; InitializeLevel and BuildCards then redraw from
        // its new state while the card is scaled down.
        m_player.ChallengeManager.RejectChallenge(i);
        ChallengeCard challengeCard = m_cards[i];
        TweenScale.AddTween(challengeCard.gameObject, Vector3.one, Vector3.zero, 0.2f);

        yield return new WaitForSecondsRealtime(0.2f);

        InitializeLevel();
        challengeCard.SetComplete(false);
        BuildCards();
        TweenScale.AddTween(challengeCard.gameObject, Vector3.zero, Vector3.one, 0.2f);

        yield return new WaitForSecondsRealtime(0.3f);
        OnChallengeChange?.Invoke(m_player);
    }

    /// <summary>
    /// Any mouse or touch press during the completion sequence shortens the remaining skipable
    /// waits.
    /// </summary>
    void Update()
    {
        if (m_inEnding && Input.GetMouseButtonDown(0))
            m_skipped = true;
    }

    public bool GetSkiped()
    {
        return m_skipped;
    }
}
