/*
 * Tweens a GameObject's local rotation by blending two Euler-angle vectors with a curve-evaluated
 * weight. AddTween attaches the component, fills its fields and calls Initialise.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenRotation : TweenBase
{
    public Vector3 From;
    public Vector3 To;

    public static TweenRotation AddTween( GameObject target, Vector3 from, Vector3 to, float duration )
    {
        // The default curve is a straight ramp from 0 at time 0 to 1 at time 1.
        List<Keyframe> key = new List<Keyframe>();
        key.Add( new Keyframe( 0, 0 ) );
        key.Add( new Keyframe( 1, 1 ) );

        return AddTween( target, from, to, duration, key.ToArray() );
    }

    public static TweenRotation AddTween( GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] keys )
    {
        TweenRotation tween = target.AddComponent<TweenRotation>();
        tween.Target = target;
        tween.From = from;
        tween.To = to;
        tween.Duration = duration;
        tween.Curve = new AnimationCurve();
        tween.Curve.keys = keys;
        tween.Initialise();

        return tween;
    }

    public override void Initialise()
    {
    }

    public override void ApplyModification( float evaluation )
    {
        // Weights are floored at zero, so at evaluation 1.2 From gets 0 and To gets 1.2, which
        // overshoots To.
        float initialEvaluation = Mathf.Max( 1.0f - evaluation, 0 );
        float targetEvaluation = Mathf.Max( evaluation, 0 );

        // Angles blend component-wise, so From (0,0,0) and To (0,90,0) at 0.5 give (0,45,0).
        Vector3 eulerAngles = this.To * targetEvaluation + this.From * initialEvaluation;
        this.Target.transform.localRotation = Quaternion.Euler( eulerAngles );
    }
}
