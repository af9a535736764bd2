/*
 * Off-screen indicator that hides when its target lies within the viewport plus a small margin.
 * Otherwise it pins itself to the screen edge in the target's direction and rotates to point from
 * the player toward the target.
 */
using UnityEngine;

public class ReactorUIPastille : MonoBehaviour
{
    [Header("Reference")]
    public SpriteRenderer RoundSprite;

    public void SetTarget(Transform target, Transform player, Camera camera)
    {
        Rect windowRect = new Rect(-0.05F, -0.05F, 1.05F, 1.05F);

        Vector3 viewportPoint = camera.WorldToViewportPoint(target.transform.position);

        if (windowRect.Contains(viewportPoint))
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // Scaling both axes by the same ratio keeps the direction from screen centre, and the
        // clamp puts the point on the border. A target at (1.5, 1.0) gives ratio 1.5, so x ≈ 1.17
        // is clamped to 1 and y ≈ 0.83.
        float screenRatio = Mathf.Max(
        Mathf.Abs(viewportPoint.x - 0.5f),
        Mathf.Abs(viewportPoint.y - 0.5f)) + 0.5f;

        viewportPoint.x = Mathf.Clamp01((viewportPoint.x - 0.5f) / screenRatio + 0.5f);
        viewportPoint.y = Mathf.Clamp01((viewportPoint.y - 0.5f) / screenRatio + 0.5f);

        Vector3 worldPoint = camera.ViewportToWorldPoint(viewportPoint);
        worldPoint.z = 0;

        transform.position = worldPoint;

        transform.rotation = SetRotation(target.position - player.transform.position);

        // Resets the round sprite to world-upright so only the parent turns.
        RoundSprite.transform.rotation = Quaternion.identity;
    }

    public Quaternion SetRotation(Vector3 LookDirection)
    {
        float Rotation = 0;
        if (LookDirection.x != 0)
        {
            Rotation = Mathf.Atan(-LookDirection.y / -LookDirection.x) + Mathf.PI / 2;
            if (LookDirection.x > 0)
                Rotation += Mathf.PI;
        }
        else if (LookDirection.y < 0)
        {
            Rotation = Mathf.PI;
        }
        return Quaternion.Euler(0, 0, Rotation * Mathf.Rad2Deg);
    }
}
