/*
 * Projectile that starts green and turns yellow once through OnGrowth. ThrowBullet gives it an
 * upward impulse of Speed. On any trigger or collision with a BaseEnemy it deals Strength and
 * destroys itself; all other contacts are ignored.
 */
using UnityEngine;

public class InvadorBullet : MonoBehaviour
{
    public Rigidbody2D Body;
    public float       Speed;
    public SpriteRenderer Visual;

    [HideInInspector]
    public float Strength;

    private bool m_big = false;

    public void Awake()
    {
        Visual.color = Color.green;
    }

    public void ThrowBullet()
    {
        Body.AddForce(Speed * new Vector2(0, 1), ForceMode2D.Impulse);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        Hit(collider.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Hit(collision.gameObject);
    }

    private void Hit(GameObject other)
    {
        var enemy = other.GetComponent<BaseEnemy>();

        if (enemy != null)
        {
            enemy.Hit(Strength);
            Destroy(gameObject);
        }
    }

    public void OnGrowth()
    {
        if (!m_big)
        {
            m_big = true;
            Visual.color = Color.yellow;
        }
    }
}
