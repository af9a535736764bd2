/*
 * Tweens the global time scale through TimeManager by lerping between From and To with the curve
 * value. The factory flags the tween for unscaled time and initialises it at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenScaleTime : TweenBase
{
    public float From;
    public float To;

    private TimeManager m_time;

    public static TweenScaleTime AddTween( GameObject target, float from, float to, float duration )
    {
        List<Keyframe> key = new List<Keyframe>();
        key.Add( new Keyframe( 0, 0 ) );
        key.Add( new Keyframe( 1, 1 ) );

        return AddTween( target, from, to, duration, key.ToArray() );
    }

    public static TweenScaleTime AddTween( GameObject target, float from, float to, float duration, Keyframe[] keys )
    {
        TweenScaleTime tween = target.AddComponent<TweenScaleTime>();
        tween.Target = target;
        tween.From = from;
        tween.To = to;
        tween.Duration = duration;
        tween.Curve = new AnimationCurve();
        tween.Curve.keys = keys;
        tween.UnscaledTime = true;
        tween.Initialise();
        return tween;
    }

    public override void Initialise()
    {
        // Caches the TimeManager singleton before base initialisation runs.
        m_time = TimeManager.instance;
        base.Initialise();
    }

    public override void ApplyModification( float evaluation )
    {
        // Lazy guard so a component that was added without the factory still gets its TimeManager
        // reference before first use.
        if ( !m_initialised )
        {
            Initialise();
        }

        // Mathf.Lerp clamps evaluation to 0..1, so overshooting curves never go past To; From 1
        // and To 0.2 at 0.5 give 0.6.
        float timeScale = Mathf.Lerp( From, To, evaluation );
        m_time.SetTimeScale( timeScale, float.MaxValue );
    }

}
