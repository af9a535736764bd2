/*
 * Animates the two rectangles MoothUp and MoothDown. Awake tweens them to height 50.
 * PlayMouthAnimation grows them to UpHeight and DownHeight, fires OnCloseAction and shrinks them
 * back to 50. All tweens run on unscaled time.
 */
using System;
using UnityEngine;
using System.Collections;

public class ShopRootVisual : MonoBehaviour
{
    public float AnimMouthDuration = 0.15f;

    public RectTransform MoothUp;
    public RectTransform MoothDown;

    public Action OnCloseAction;

    public float UpHeight = 880;
    public float DownHeight = 950;

    public void Awake()
    {
        TweenRectSize.AddTween(MoothDown.gameObject, MoothDown.sizeDelta, new Vector2(0.0f, 50f), AnimMouthDuration).UnscaledTime = true;
        TweenRectSize.AddTween(MoothUp.gameObject, MoothUp.sizeDelta, new Vector2(0.0f, 50f), AnimMouthDuration).UnscaledTime = true;
    }

    public void PlayMouthAnimation()
    {
        TweenRectSize.AddTween(MoothDown.gameObject, MoothDown.sizeDelta, new Vector2(0.0f, DownHeight), AnimMouthDuration).UnscaledTime = true;
        TweenRectSize.AddTween(MoothUp.gameObject, MoothUp.sizeDelta, new Vector2(0.0f, UpHeight), AnimMouthDuration).UnscaledTime = true;
        StartCoroutine(PLayMouthRoutine());
    }

    IEnumerator PLayMouthRoutine()
    {
        yield return new WaitForSecondsRealtime(AnimMouthDuration);
        // Invoked without a null check, so OnCloseAction must be assigned before
        // PlayMouthAnimation. It runs once the growing tween has had AnimMouthDuration to finish.
        OnCloseAction();
        // A short pause after the callback before shrinking again.
        yield return new WaitForSecondsRealtime(0.05f);

        TweenRectSize.AddTween(MoothDown.gameObject, MoothDown.sizeDelta, new Vector2(0.0f, 50f), AnimMouthDuration).UnscaledTime = true;
        TweenRectSize.AddTween(MoothUp.gameObject, MoothUp.sizeDelta, new Vector2(0.0f, 50f), AnimMouthDuration).UnscaledTime = true;
    }
}
