/*
 * Pauses play and shows a pop-up for a consumed item or shop upgrade. Item requests made during an
 * animation are queued in m_ItemToShow and played one after another from OnAnimationFinished. The
 * time scale returns to 1 only when that queue is empty. Each run scales and fades in over half of
 * duration, then either waits waitDuration (a click skips this) or runs the shop fill-bar
 * sequence, then scales and fades out over the same half. All timing uses unscaled time because
 * the game is paused throughout.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;


public class ItemConsumeUI : MonoBehaviour
{
    public GameObject Root;

    public Image Fader;
    /// <summary>
    /// Fader alpha when the pop-up is fully shown.
    /// </summary>
    public float faderAlphaMultiplier;

    public Image Visual;
    public float visualAlphaMultiplier;
    public Transform VisualTransform;
    public float visualScaleMultiplier;
    public AnimationCurve scaleInCurve;
    public AnimationCurve scaleOutCurve;

    /// <summary>
    /// The in and out phases each take duration/2. waitDuration is the item-mode hold between them.
    /// </summary>
    public float duration,waitDuration;


    public ParticleSystem[] particles;


    [Header("Sprites")]
    public Sprite ShieldVisual;
    public Sprite ReactorDrinkVisual;
    public Sprite FuelDrinkVisual;
    public Sprite CashVisual;
    public Sprite SmallGold;
    public Sprite MediumGold;
    public Sprite LargeGold;
    public Sprite Lootbox;

    [Header("Shop")]
    public float       FaderAlphaShopMul;
    public GameObject  FillPanel;
    public RectTransform FillImage;
    public Image       Arrow;

    public Text  ProgressionLabel;
    /// <summary>
    /// Fill-bar width and label text the shop sequence animates towards.
    /// </summary>
    private Vector2    m_finalSize;
    private string     m_finalText;


    private bool m_shopMode = false;
    private ItemConsumeType m_curentItem;

    /// <summary>
    /// Only the shield creates this instance. It is stopped and released in OnAnimationFinished.
    /// </summary>
    private FMOD.Studio.EventInstance m_itemSound;

    /// <summary>
    /// FIFO queue of items waiting for the current animation to finish.
    /// </summary>
    public List<ItemConsumeType>  m_ItemToShow;

    private bool m_inAnimation  = false;
    /// <summary>
    /// Set only in the frame of a click, and read by the wait loop of PlayAnimation.
    /// </summary>
    private bool m_skipAnimation = false;

    /// <summary>
    /// Full fill-bar size, captured before any progress ratio changes it; the ratios scale its x.
    /// </summary>
    private Vector2 m_fillSize;

    public void Awake()
    {
        Root.SetActive(false);
        m_ItemToShow = new List<ItemConsumeType>();
        m_fillSize = FillImage.sizeDelta;
    }

    public void ConsumeItem(ItemConsumeType bonusType)
    {
        if (m_inAnimation)
        {
            // Queued items keep their order and are shown later with their own sound and sprite.
            m_ItemToShow.Add(bonusType);
            return;
        }

        m_shopMode    = false;
        m_curentItem = bonusType;

        switch (bonusType)
        {
            case ItemConsumeType.BONUS_SHIELD:
                // The shield keeps an instance so its sound can fade out when the pop-up closes;
                // every other item plays a one-shot.
                m_itemSound = RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_Shield_Apparition_01");
                m_itemSound.start();
                Visual.sprite = ShieldVisual;
                break;
            case ItemConsumeType.BONUS_DRINK:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Drink_01");
                Visual.sprite = ReactorDrinkVisual;
                break;
            case ItemConsumeType.BONUS_FUEL:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Drink_01");
                Visual.sprite = FuelDrinkVisual;
                break;
            case ItemConsumeType.BONUS_CASH:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = CashVisual;
                break;
            case ItemConsumeType.SMALL_GOLD:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = SmallGold;
                break;
            case ItemConsumeType.MEDIUM_GOLD:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = MediumGold;
                break;
            case ItemConsumeType.LARGE_GOLD:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = LargeGold;
                break;
            case ItemConsumeType.LOOTBOX:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = Lootbox;
                break;
        }

        StartCoroutine(PlayAnimation());
    }

    /// <summary>
    /// Unlike the item overload, this does not queue while an animation runs; it starts a new
    /// PlayAnimation at once.
    /// </summary>
    public void ConsumeItem(ShopUpgradeButton shopUpgrade, string soundName = "event:/SD/Bot/SFX_Bot_Bonus_Coins_01")
    {
        m_shopMode   = true;

        RuntimeManager.PlayOneShot(soundName);

        Visual.sprite = shopUpgrade.Icon.sprite;

        ProgressionLabel.text = shopUpgrade.GetProgressText();

        // Example: a 200-wide bar with a current ratio of 0.4 starts at 80 and, with a next ratio
        // of 0.6, tweens to 120.
        FillImage.sizeDelta = new Vector2(m_fillSize.x * shopUpgrade.GetProgressRatio(), m_fillSize.y);

        m_finalSize = new Vector2(m_fillSize.x * shopUpgrade.GetNextProgressRatio(), m_fillSize.y);

        m_finalText = shopUpgrade.GetNextProgressText();

        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        FillPanel.SetActive(m_shopMode);

        // The panel stays at zero scale until ShopSpecificAnimation pops it in.
        FillPanel.transform.localScale = Vector3.zero;

        m_inAnimation = true;

        var wait = new WaitForEndOfFrame();

        // Game time stops here, and everything below depends on unscaledDeltaTime and realtime
        // waits.
        TimeManager.instance.SetTimeScale(0f);

        Root.SetActive(true);

        FXsUtilities.Play(particles);

        Fader.color  = new Color(0, 0, 0, 0);

        Visual.color = new Color(1, 1, 1, 0);

        VisualTransform.localScale = new Vector3(0, 0, 0);

        #region AnimationIn

        // Example: a duration of 1 gives 0.5 s in and 0.5 s out.
        var animationInDuration = duration/2.0f;

        for (float p = 0; p < 1.0f; p += Time.unscaledDeltaTime / animationInDuration)
        {
            var scale = scaleInCurve.Evaluate(p);
            // Alpha reaches full halfway through the in-phase; at p = 0.25 it is 0.5.
            var alpha = Mathf.Clamp01(p * 2.0f);
            VisualTransform.localScale = new Vector3(scale, scale, scale) * visualScaleMultiplier;
            Visual.color               = new Color(1, 1, 1, alpha * visualAlphaMultiplier);
            Fader.color                = new Color(0, 0, 0, alpha * faderAlphaMultiplier);
            yield return wait;
        }

        // The loop exits before p reaches 1, so the final alphas are set explicitly.
        Fader.color = new Color(0, 0, 0, faderAlphaMultiplier);

        Visual.color = new Color(1, 1, 1, visualAlphaMultiplier);

        #endregion

        if (!m_shopMode)
        {
            #region WaitAnimation

            // Only this item-mode hold can be skipped by a click; the shop sequence always runs in
            // full.
            for (float p = 0; p < waitDuration; p += Time.unscaledDeltaTime)
            {
                if (m_skipAnimation)
                {
                    break;
                }
                yield return wait;
            }

            #endregion
        }
        else
        {
            #region ShopAnimation

            // Yielding the nested coroutine waits for its roughly 1.6 real seconds. Its closing
            // shrink tween then plays during the out-phase.
            yield return ShopSpecificAnimation();

            #endregion
        }

        #region AnimationOut

        for (float p = 0; p < 1.0f; p += Time.unscaledDeltaTime / animationInDuration)
        {
            var scale = scaleOutCurve.Evaluate(p);
            var alpha = 1.0f-p;
            VisualTransform.localScale = new Vector3(scale, scale, scale) * visualScaleMultiplier;
            Visual.color               = new Color(1, 1, 1, alpha * visualAlphaMultiplier);
            Fader.color                = new Color(0, 0, 0, alpha * faderAlphaMultiplier);
            yield return wait;
        }

        Fader.color = new Color(0, 0, 0, 0);

        Visual.color = new Color(1, 1, 1, 0);

        #endregion

        OnAnimationFinished();
    }

    private IEnumerator ShopSpecificAnimation()
    {
        yield return new WaitForSecondsRealtime(0.1f);

        // Tweens must use unscaled time, or they would freeze at time scale 0.
        TweenScale.AddTween(FillPanel, Vector3.zero, Vector3.one, 0.15f, TweenTools.GetBumpFrames()).UnscaledTime = true;

        yield return new WaitForSecondsRealtime(0.2f);

        TweenRectSize.AddTween(FillImage.gameObject, FillImage.sizeDelta, m_finalSize, 0.4f).UnscaledTime = true;
        TweenScale   .AddTween(ProgressionLabel.gameObject, Vector3.one, Vector3.one*1.2f, 0.2f).UnscaledTime = true;

        yield return new WaitForSecondsRealtime(0.2f);

        // The label text changes while the label is scaled up, and then it shrinks back.
        ProgressionLabel.text = m_finalText;
        TweenScale.AddTween(ProgressionLabel.gameObject, Vector3.one*1.2f, Vector3.one, 0.2f).UnscaledTime = true;

        yield return new WaitForSecondsRealtime(0.6f);

        yield return new WaitForSecondsRealtime(0.5f);

        TweenScale.AddTween(FillPanel, Vector3.one, Vector3.zero, 0.15f, TweenTools.GetBumpOutFrames()).UnscaledTime = true;
    }

    private void OnAnimationFinished()
    {
        Root.SetActive(false);

        m_inAnimation = false;

        // Stops the shield sound with a fade-out and releases it. No other item creates this instance.
        if (m_itemSound.isValid())
        {
            m_itemSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            m_itemSound.release();
        }

        if (!m_shopMode && m_curentItem == ItemConsumeType.BONUS_SHIELD)
        {
            RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Shield_Disparition_01");
        }


        // m_inAnimation is already false here, so ConsumeItem starts the next item instead of
        // re-queuing it, and the time scale stays 0 between queued items.
        if (m_ItemToShow.Count > 0)
        {
            ConsumeItem(m_ItemToShow[0]);
            m_ItemToShow.RemoveAt(0);
        }
        else
        {
            TimeManager.instance.SetTimeScale(1f);
        }
    }

    public void Update()
    {
        // Cleared each frame so a click counts only once. WaitForEndOfFrame resumes the coroutine
        // after Update in the same frame, so it sees the flag.
        m_skipAnimation = false;

        if (m_inAnimation && Input.GetMouseButtonDown(0))
        {
            m_skipAnimation = true;
        }
    }
}
