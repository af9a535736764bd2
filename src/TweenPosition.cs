/*
 * Moves a GameObject's local or world position between From and To according to the evaluation
 * value it is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenPosition : TweenBase {

    public Vector3 From;
    public Vector3 To;
    public bool World = false;

    public static TweenPosition AddTween(GameObject target, Vector3 from, Vector3 to, float duration)
    {
        // The default curve is linear from 0 to 1; each call adds a new TweenPosition component to
        // the target.
        List<Keyframe> keys = new List<Keyframe>();

        keys.Add(new Keyframe(0,0));

        keys.Add(new Keyframe(1, 1));

        return AddTween(target, from, to, duration, keys.ToArray());
    }

    public static TweenPosition AddTween(GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] keys)
    {
        var tween = target.AddComponent<TweenPosition>();
        tween.Target = target;
        tween.From = from;
        tween.To = to;
        tween.Duration = duration;
        tween.Curve = new AnimationCurve();
        tween.Curve.keys = keys;

        return tween;

    }

    public override void ApplyModification(float evaluation)
    {
        // Blends From and To linearly: with From (0,0,0), To (4,0,0) and evaluation 0.25 the
        // result is (1,0,0); values beyond 0 to 1 extrapolate, with the From weight floored at -10
        // and the To weight at 0.
        float initialEvaluation = Mathf.Max(1 - evaluation, -10) ;
        float targetEvaluation = Mathf.Max(evaluation, 0);

        Vector3 result = To * targetEvaluation + From * initialEvaluation;
        if (World)
        {
            Target.transform.position = result;
        }
        else
        {
            Target.transform.localPosition = result;

        }
    }
}
