/*
 * Floats a credits bot. Its center child spins around z at 60–80 degrees per second while the bot
 * drifts in a random direction in the plane with slight jitter.
 */
using UnityEngine;

public class Deadbot : MonoBehaviour
{
    public GameObject center;
    public SpriteRenderer Visual;
    float m_rotationSpeed;
    Vector3 m_direction;
    float m_speed;

    public void Start()
    {
        m_rotationSpeed = Random.value * 20 + 60;
        // Speed ranges from 0 to 0.55 units per second, so some bots barely move.
        m_speed = Random.value * 0.55f;
        m_direction = Random.insideUnitCircle.normalized;
    }
    public bool useTranslation = true;

    void Update()
    {
        var angle = center.transform.rotation.eulerAngles;
        angle.z += m_rotationSpeed * Time.deltaTime;
        center.transform.rotation = Quaternion.Euler(angle);

        // Ten parts fixed direction to one part random unit-sphere noise, divided by 11, keeps the
        // drift steady with a wobble; dropping z keeps the motion in the plane.
        var movement = (m_direction * 10 + UnityEngine.Random.insideUnitSphere) / 11;
        movement.z = 0;

        if (useTranslation)
        {
            transform.position += movement * m_speed * Time.deltaTime;
        }
        m_direction.z = 0;
    }
}
