/*
 * Drives a tween: every frame it advances by the frame's time (unscaled when UnscaledTime is set),
 * evaluates Curve at the elapsed fraction of Duration and hands the value to ApplyModification.
 * Curves may leave 0 to 1 (bumps), and the subclass decides what the value means. When Duration is
 * reached the curve's end value is applied; then the tween starts over if Loop is set, else it
 * removes itself (DestroyOnFinish) or stops and waits to be enabled again.
 * AddTween helpers set the fields after adding the component; a tween placed in the inspector
 * tweens its own GameObject unless Target says otherwise. Initialise is the subclasses' hook, called
 * from their AddTween or on first use; the base only records that it ran.
 */
using UnityEngine;

public abstract class TweenBase : MonoBehaviour
{
    public GameObject Target;
    public float Duration;
    public AnimationCurve Curve;
    public bool UnscaledTime;
    public bool DestroyOnFinish = true;
    public bool Loop;

    protected bool m_initialised = false;
    private float m_elapsed = 0.0f;

    private void Awake()
    {
        if (Target == null)
        {
            Target = gameObject;
        }
    }

    public virtual void Initialise()
    {
        m_initialised = true;
    }

    private void Update()
    {
        m_elapsed += UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

        if (m_elapsed < Duration)
        {
            ApplyModification(Curve.Evaluate(m_elapsed / Duration));
            return;
        }

        ApplyModification(Curve.Evaluate(1.0f));

        if (Loop)
        {
            m_elapsed -= Duration;
        }
        else if (DestroyOnFinish)
        {
            Destroy(this);
        }
        else
        {
            m_elapsed = 0.0f;
            enabled = false;
        }
    }

    public abstract void ApplyModification(float evaluation);
}
