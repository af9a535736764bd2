/*
 * Placed in the inspector on a UI element: while enabled, tints its Graphic between From and To
 * along Curve (set Loop to keep it cycling). Whoever disables it sets the colour back.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenColor : TweenBase
{
    public Color From = Color.white;
    public Color To = Color.white;

    private Graphic m_graphic;

    public override void Initialise()
    {
        m_graphic = Target.GetComponent<Graphic>();
        base.Initialise();
    }

    public override void ApplyModification( float evaluation )
    {
        if ( !m_initialised )
        {
            Initialise();
        }

        m_graphic.color = Color.Lerp( From, To, evaluation );
    }
}
