/*
 * Fades the target between From and To: the alpha of its CanvasGroup if it has one, else the colour
 * alpha of its Graphic (Image, Text), else of its SpriteRenderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only one of the three targets is kept, looked up in the order CanvasGroup, Graphic,
/// SpriteRenderer, so a CanvasGroup on the target takes over even when it also has an Image or
/// Text.
/// </summary>
public class TweenAlpha : TweenBase
{
    public float From;
    public float To;

    private CanvasGroup m_canvasGroup;
    private Graphic m_graphic;
    private SpriteRenderer m_spriteRenderer;

    /// <summary>
    /// The two keys make a straight line, so the curve value equals the elapsed fraction: fading
    /// from 0 to 1 over 2 seconds gives alpha 0.5 after 1 second.
    /// </summary>
    public static TweenAlpha AddTween( GameObject target, float from, float to, float duration )
    {
        List<Keyframe> key = new List<Keyframe>();
        key.Add( new Keyframe( 0, 0 ) );
        key.Add( new Keyframe( 1, 1 ) );

        return AddTween( target, from, to, duration, key.ToArray() );
    }

    public static TweenAlpha AddTween( GameObject target, float from, float to, float duration, Keyframe[] keys )
    {
        TweenAlpha tween = target.AddComponent<TweenAlpha>();
        tween.Target = target;
        tween.From = from;
        tween.To = to;
        tween.Duration = duration;
        tween.Curve = new AnimationCurve();
        tween.Curve.keys = keys;
        // Initialise runs here so the fade target is found as soon as the tween is added.
        tween.Initialise();

        return tween;
    }

    public override void Initialise()
    {
        m_canvasGroup = Target.GetComponent<CanvasGroup>();
        if ( m_canvasGroup == null )
        {
            m_graphic = Target.GetComponent<Graphic>();
            if ( m_graphic == null )
            {
                m_spriteRenderer = Target.GetComponent<SpriteRenderer>();
            }
        }
        base.Initialise();
    }

    /// <summary>
    /// A tween placed in the inspector was never initialised, so its first frame does the lookup.
    /// </summary>
    public override void ApplyModification( float evaluation )
    {
        if ( !m_initialised )
        {
            Initialise();
        }

        // Mathf.Lerp clamps the curve value to 0..1, so a curve bump past the ends stays at From
        // or To; with From 1, To 0 and value 0.25, alpha is 0.75.
        float alpha = Mathf.Lerp( From, To, evaluation );

        if ( m_canvasGroup != null )
        {
            m_canvasGroup.alpha = alpha;
        }
        else if ( m_graphic != null )
        {
            // The colour is copied, its alpha changed and written back, so the RGB stays
            // untouched.
            Color color = m_graphic.color;
            color.a = alpha;
            m_graphic.color = color;
        }
        else if ( m_spriteRenderer != null )
        {
            Color color = m_spriteRenderer.color;
            color.a = alpha;
            m_spriteRenderer.color = color;
        }
    }
}
