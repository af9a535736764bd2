/*
 * Resizes the target's RectTransform: its sizeDelta goes from From to To.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenRectSize : TweenBase
{
    public Vector2 From;
    public Vector2 To;

    public static TweenRectSize AddTween( GameObject target, Vector2 from, Vector2 to, float duration )
    {
        List<Keyframe> key = new List<Keyframe>();
        key.Add( new Keyframe( 0, 0 ) );
        key.Add( new Keyframe( 1, 1 ) );

        return AddTween( target, from, to, duration, key.ToArray() );
    }

    /// <summary>
    /// No Initialise call is made, since ApplyModification finds the RectTransform itself on every
    /// frame.
    /// </summary>
    public static TweenRectSize AddTween( GameObject target, Vector2 from, Vector2 to, float duration, Keyframe[] keys )
    {
        TweenRectSize tween = target.AddComponent<TweenRectSize>();
        tween.Target = target;
        tween.From = from;
        tween.To = to;
        tween.Duration = duration;
        tween.Curve = new AnimationCurve();
        tween.Curve.keys = keys;

        return tween;
    }

    public override void ApplyModification( float evaluation )
    {
        // Weights are floored at 0 but not clamped above 1, so overshoot extrapolates: From
        // (100,100), To (200,200) at 0.5 gives (150,150), and at 1.2 gives (240,240).
        float initialEvaluation = Mathf.Max( 1.0f - evaluation, 0 );
        float targetEvaluation = Mathf.Max( evaluation, 0 );

        Vector2 size = this.To * targetEvaluation + this.From * initialEvaluation;
        this.Target.GetComponent<RectTransform>().sizeDelta = size;
    }
}
