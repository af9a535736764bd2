/*
 * Small math helpers.
 */
using UnityEngine;

public static class MelleriaTools
{
    /// <summary>
    /// The Z angle, in degrees, that turns a transform's up axis along direction: (1,0) gives -90,
    /// (0,1) gives 0, (-1,0) gives 90.
    /// </summary>
    public static float GetAngle(Vector3 direction)
    {
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90.0f;
    }
}
