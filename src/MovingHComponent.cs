/*
 * Sweeps the object along local X while it drifts vertically at a constant rate. Once x passes
 * MaxXDist on the side it is heading, it snaps to the edge and reverses: for example, x of -3.1
 * with MaxXDist 3 becomes -3.
 */
using UnityEngine;

public class MovingHComponent : MonoBehaviour
{

    public float Speed = 10.0f;
    public float VerticalSpeed = 10.0f;
    public float Direction = -1.0f;
    public float MaxXDist;

    public void Update()
    {
        var position = transform.localPosition;
        position.x += Direction * Speed * Time.deltaTime;
        position.y += VerticalSpeed * Time.deltaTime;
        if (((position.x) * Direction) > MaxXDist)
        {
            position.x = Direction * MaxXDist;
            Direction *= -1.0f;
        }
        transform.localPosition = position;
    }
 
}
