/*
 * Places a decor sprite at a random parallax depth and position around a pattern. Each frame it
 * drifts the sprite while it stays near the camera, and destroys it once it leaves sideways or
 * below. SetLayer must run after Awake, since it reads the ParalaxRoot and SpriteRenderer found
 * there.
 */
using UnityEngine;

public class RandomDecorControl : MonoBehaviour
{
    [SerializeField]
    Transform m_visualTransform;
    [SerializeField]
    bool m_randomDirection = true;
    [SerializeField]
    Vector2 m_speed;
    ParalaxRoot m_paralax;
    Camera m_camera;
    Transform m_cameraTransform;
    SpriteRenderer m_spriteRenderer;

    public void Awake()
    {
        m_paralax = GetComponentInParent<ParalaxRoot>();
        // Kept off until Update confirms the decor is inside the tracked band, so parallax does
        // not move it before then.
        m_paralax.enabled = false;
        m_camera = Camera.main;
        m_cameraTransform = m_camera.transform;
        m_spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public void SetLayer(float parallaxMin, float parallaxMax, Vector3 patternPosition, float patternYSize)
    {
        m_paralax.ParalaxFactor = Random.Range(parallaxMin, parallaxMax);

        // Non-negative factors are drawn on the Background sorting layer, negative ones on Front.
        if (m_paralax.ParalaxFactor >= 0)
        {
            m_spriteRenderer.sortingLayerName = "Background";
        }
        else
        {
            m_spriteRenderer.sortingLayerName = "Front";
        }


        float directionSign = 1;
        if (m_randomDirection)
        {
            // Random.value - 0.5 lies in [-0.5, 0.5], so this gives -1 or 1; Mathf.Sign returns 1
            // for exactly zero.
            directionSign = Mathf.Sign(Random.value - 0.5f);
        }


        // Nearer layers get larger. A factor of 0.3 gives 0.7x scale and speed, and a factor of
        // -0.2 gives 1.2x.
        float sizeFactor = 1 - m_paralax.ParalaxFactor;


        Vector3 scale = transform.localScale;
        scale.x *= directionSign;
        transform.localScale = scale * sizeFactor;

        // Flipping and scaling change the serialized speed itself, so the effect compounds if
        // SetLayer runs more than once.
        m_speed.x *= directionSign;
        m_speed *= sizeFactor;

        float screenSizeOriginal = m_camera.orthographicSize;
        Vector3 visualPosition = patternPosition;
        // The horizontal spread is orthographicSize, half the view height, on either side of the
        // pattern position.
        visualPosition.x += Random.Range(-screenSizeOriginal, screenSizeOriginal);
        visualPosition.y += Random.Range(0, patternYSize);
        visualPosition.z = m_paralax.ParalaxFactor * AmbianceManager.parallaxZDistance;
        m_visualTransform.position = visualPosition;
    }

    void Update()
    {
        bool moving = CheckIfOutOfScreen();
        m_paralax.enabled = moving;

        if (moving)
        {
            m_visualTransform.position -= new Vector3(m_speed.x, m_speed.y, 0) * Time.deltaTime;
        }
    }

    bool CheckIfOutOfScreen()
    {
        Vector3 position = m_visualTransform.position;
        Vector3 cameraPosition = m_cameraTransform.position;
        Vector2 patternSize = m_spriteRenderer.bounds.size;

        // The allowed band is the sprite size plus orthographicSize on each side of the camera
        // centre.
        patternSize.x += m_camera.orthographicSize;
        patternSize.y += m_camera.orthographicSize;

        float maxX = cameraPosition.x + patternSize.x;
        float minX = cameraPosition.x - patternSize.x;

        if (position.x < minX || position.x > maxX)
        {
            Destroy(gameObject);
            return false;
        }

        float minY = cameraPosition.y - patternSize.y;


        if (position.y < minY)
        {
            Destroy(gameObject);
            return false;
        }

        float maxY = cameraPosition.y + patternSize.y;


        // Above the band the object is only paused, not destroyed, so it can still scroll into
        // view later. The false result also disables parallax.
        if (position.y > maxY)
        {
            return false;
        }

        return true;
    }
}
