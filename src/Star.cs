/*
 * Scrolls a star sprite downward while Running and wraps it back to the top of the main camera's
 * view once it has fully left the bottom. It remembers a home position for resets.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    public float VerticalSpeed;
    private SpriteRenderer m_Renderer;
    public bool Running;

    Vector3 m_localPosition;

    void Start()
    {
        // Overwrites any inspector value with a random speed between 1 and 2, applied at 100 times
        // that in world units per second.
        VerticalSpeed = Random.value + 1f;
        m_localPosition = transform.localPosition;
        m_Renderer = GetComponentInChildren<SpriteRenderer>();
    }

    void Update()
    {
        if (Running)
        {
            transform.position -= new Vector3(0, VerticalSpeed * Time.deltaTime * 100, 0);

            Vector3 end = Camera.main.WorldToViewportPoint(m_Renderer.bounds.max);

            if (end.y < 0)
            {
                Vector3 pos = transform.position;
                // Places the transform at the view's top edge minus half the sprite height plus
                // one unit. For a sprite 4 units tall and a top edge at 10, that gives y = 9.
                pos.y = Camera.main.ViewportToWorldPoint(Vector3.one).y - m_Renderer.bounds.size.y / 2f + 1;
                transform.position = pos;
            }
        }

        // The scale is forced every frame, even when the star is not running.
        transform.localScale = new Vector3(0.2f, 4, 0);
    }

    public void ResetPosition()
    {
        transform.localPosition = m_localPosition;
    }

    public void Initialise(Vector3 initial)
    {
        transform.localPosition = initial;
        m_localPosition = initial;
    }
}
