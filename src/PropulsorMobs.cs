/*
 * Moves a hazard upward at a constant rate while bouncing it horizontally between -MaxXDist and
 * MaxXDist in local space, then runs the base Pike update.
 */
using UnityEngine;

public class PropulsorMobs : Pike
{
    public float Speed = 10f;
    public float VerticalSpeed = 10f;
    public float Direction = -1f;
    [Header("propulsorMob")]
    public float MaxXDist;

    public override void Update()
    {
        Vector3 newPos = transform.localPosition;
        newPos.x += Direction * Speed * Time.deltaTime;
        newPos.y += VerticalSpeed * Time.deltaTime;
        // Multiplying by Direction tests the side being moved toward; any overshoot is clamped to
        // the edge and the direction flips.
        if (newPos.x * Direction > MaxXDist)
        {
            newPos.x = Direction * MaxXDist;
            Direction *= -1;
        }
        transform.localPosition = newPos;
        base.Update();
    }
}
