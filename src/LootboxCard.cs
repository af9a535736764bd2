/*
 * Animates one lootbox card. Initialise hides it, and Reveal fills its labels from a loot entry.
 * The card then scales in and can flip 180 degrees around Y to show its front, while Reset shrinks
 * it away. The Front and Back canvas groups swap alpha halfway through the flip so the card
 * appears two-sided. All animation advances with unscaled time, so it plays while the game is
 * paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LootboxCard : MonoBehaviour
{
    public Text Title;
    public Text Desc;
    public Image Logo;
    public CanvasGroup Front;
    public CanvasGroup Back;

    [Header("Visual")]
    public Image CardFront;
    public Sprite CardNormalSprite;
    public Sprite CardRareSprite;
    public GameObject Lock;
    public GameObject EyeRoot;
    public Image EyeVisual;

    [Header("Animation")]
    public AnimationCurve revealRotationCurve;
    public float revealRotationDuration;
    public AnimationCurve revealScaleCurve;
    public float revealScaleDuration;
    public float closeScaleDuration;

    public ParticleSystem[] fxs;

    public void Initialise(int id)
    {
        transform.localScale = Vector3.zero;
        Front.alpha = 0;
        if (Lock != null)
        {
            // The lock is hidden for ids below 4 or when PurchaseSaver reports turbo loot, so only
            // cards with id 4 and above can stay locked.
            if (PurchaseSaver.HasTurboLoot() || id < 4)
            {
                Lock.gameObject.SetActive(false);
            }
        }
    }

    public void Reveal(LootboxContent content, LootboxLevel box, bool open = true)
    {
        Title.text = "LOOTBOX_" + content.Type.ToString();
        Desc.text = box.GetValue(content).ToString();
        Logo.sprite = content.Visual;
        Logo.gameObject.SetActive(content.Type != Lootbox_lootType.EYE);
        EyeRoot.SetActive(content.Type == Lootbox_lootType.EYE);

        if (content.Type == Lootbox_lootType.SKIN)
            Desc.text = TranslationBase.Instance.GetTranslationFor( String.Format("SKIN{0:D3}", box.GetValue(content)));
        if (content.Type == Lootbox_lootType.EYE)
        {
            EyeVisual.sprite = content.Visual;
            // Eye loot shows its sprite inside EyeRoot instead of Logo and has no description
            // text.
            Desc.text = string.Empty;
        }

        CardFront.sprite = !content.RareItem ? CardNormalSprite : CardRareSprite;

        Reveal(open);
    }

    public void Reveal(bool open = true)
    {
        StartCoroutine(RevealRoutine(open));
    }

    private IEnumerator RevealRoutine(bool open)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Front.alpha = 0;
        Back.alpha = 1;

        Vector3 startScale = new Vector3(0, 0, 0);
        Vector3 endScale = new Vector3(1, 1, 1);
        Quaternion startRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        Quaternion endRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        transform.localScale = startScale;
        transform.rotation = startRotation;

        float t = 0.0f;

        while (t < 1)
        {
            var reveal = revealScaleCurve.Evaluate(t);
            // LerpUnclamped lets the curve go past 1 for an overshoot. Because t grows after the
            // yield, the first frame samples the curve at 0.
            transform.localScale = Vector3.LerpUnclamped(startScale, endScale, reveal);
            yield return wait;
            t += UnityEngine.Time.unscaledDeltaTime / revealScaleDuration;
        }
        transform.localScale = endScale;

        foreach (var fx in fxs)
            fx.Play(false);

        // With open false, the card stays back-facing after its scale-in and particles.
        if (!open)
            yield break;

        bool turned = false;

        t = 0.0f;
        while (t < 1)
        {
            var reveal = revealRotationCurve.Evaluate(t);
            transform.rotation = Quaternion.LerpUnclamped(startRotation, endRotation, reveal);
            // The faces swap once, when the curve passes 0.5, roughly when the card is edge-on at
            // 90 degrees.
            if (reveal > 0.5f && !turned)
            {
                turned = true;
                Front.alpha = 1;
                Back.alpha = 0;
            }
            yield return wait;
            t += UnityEngine.Time.unscaledDeltaTime / revealRotationDuration;
        }
        // Sets the final state explicitly, since the last loop step may stop short of the curve's
        // end value.
        Front.alpha = 1;
        Back.alpha = 0;

        transform.rotation = endRotation;
    }

    public void Reset()
    {
        StartCoroutine(ResetCoroutine());
    }

    private IEnumerator ResetCoroutine()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Vector3 startScale = new Vector3(0, 0, 0);
        Vector3 endScale = new Vector3(1, 1, 1);

        // Runs the reveal scale curve backwards, with t going from 1 down to 0 over
        // closeScaleDuration, while Front alpha follows t.
        float t = 1f;

        while (t > 0)
        {
            var reveal = revealScaleCurve.Evaluate(t);
            transform.localScale = Vector3.LerpUnclamped(startScale, endScale, reveal);
            Front.alpha = t;
            yield return wait;
            t -= UnityEngine.Time.unscaledDeltaTime / closeScaleDuration;
        }
        transform.localScale = startScale;
    }
}
