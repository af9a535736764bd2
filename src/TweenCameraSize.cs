/*
 * Zooms the camera on the target: its orthographic size goes from From to To.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenCameraSize : TweenBase
{
    public float From;
    public float To;

    private Camera m_camera;

    /// <summary>
    /// The straight-line keys make the size follow the elapsed fraction: zooming from 5 to 3 over 1
    /// second gives size 4 after half a second.
    /// </summary>
    public static TweenCameraSize AddTween( GameObject target, float from, float to, float duration )
    {
        List<Keyframe> key = new List<Keyframe>();
        key.Add( new Keyframe( 0, 0 ) );
        key.Add( new Keyframe( 1, 1 ) );

        return AddTween( target, from, to, duration, key.ToArray() );
    }

    public static TweenCameraSize AddTween( GameObject target, float from, float to, float duration, Keyframe[] keys )
    {
        TweenCameraSize tween = target.AddComponent<TweenCameraSize>();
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
        // The Camera is looked up on Target once, and only its orthographic size is driven.
        m_camera = Target.GetComponent<Camera>();
        base.Initialise();
    }

    public override void ApplyModification( float evaluation )
    {
        if ( !m_initialised )
        {
            Initialise();
        }

        // Mathf.Lerp clamps the value, so curve bumps beyond 0..1 stop at From or To.
        m_camera.orthographicSize = Mathf.Lerp( From, To, evaluation );
    }
}
