/*
 * Supplies reusable keyframe arrays to pass into the AddTween overloads as easing curves. Each
 * call builds a new array.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenTools : MonoBehaviour
{

    /// <summary>
    /// Starts and ends at 1, dipping to 0.8 then peaking at 1.2, so a tween using it begins and
    /// finishes at its To value.
    /// </summary>
    public static Keyframe[] GetGrowthBounceFrames()
    {
        List<Keyframe> key = new List<Keyframe>();
        key.Add( new Keyframe( 0, 1 ) );
        key.Add( new Keyframe( 0.33f, 0.8f ) );
        key.Add( new Keyframe( 0.66f, 1.2f ) );
        key.Add( new Keyframe( 1, 1 ) );

        return key.ToArray();
    }

    public static Keyframe[] GetBumpFrames()
    {
        List<Keyframe> key = new List<Keyframe>();
        // The fourth argument is the out tangent; 3.14 gives a steep start before overshooting to
        // 1.2 at 0.8 and settling at 1.
        key.Add( new Keyframe( 0, 0, 0, 3.14f ) );
        key.Add( new Keyframe( 0.8f, 1.2f ) );
        key.Add( new Keyframe( 1, 1 ) );

        return key.ToArray();
    }

    public static Keyframe[] GetBumpOutFrames()
    {
        List<Keyframe> key = new List<Keyframe>();
        key.Add( new Keyframe( 0, 0, 0, 3.14f ) );
        // Dips to -0.2 first; with floored weights that gives From a weight of 1.2, pushing
        // briefly beyond From.
        key.Add( new Keyframe( 0.2f, -0.2f ) );
        key.Add( new Keyframe( 1, 1 ) );

        return key.ToArray();
    }

    /// <summary>
    /// Rises to 1.2 at three quarters of the duration, then settles back to 1.
    /// </summary>
    public static Keyframe[] GetStampKeys()
    {
        List<Keyframe> key = new List<Keyframe>();
        key.Add( new Keyframe( 0, 0 ) );
        key.Add( new Keyframe( 0.75f, 1.2f ) );
        key.Add( new Keyframe( 1, 1 ) );
        return key.ToArray();
    }

    public static Keyframe[] LinearInterpolation()
    {
        List<Keyframe> key = new List<Keyframe>();
        // Tangents of 1 at the joined ends keep the curve a straight line.
        key.Add( new Keyframe( 0, 0, 0, 1 ) );
        key.Add( new Keyframe( 1, 1, 1, 0 ) );
        return key.ToArray();
    }

    public static Keyframe[] SoftInLinearOut()
    {
        List<Keyframe> key = new List<Keyframe>();
        // A zero out tangent at the start eases in.
        key.Add( new Keyframe( 0, 0, 0, 0 ) );
        key.Add( new Keyframe( 1, 1, 1, 0 ) );
        return key.ToArray();
    }
    

    public static Keyframe[] SoftInSoftOut()
    {
        List<Keyframe> key = new List<Keyframe>();
        // Zero tangents at both ends ease in and out.
        key.Add( new Keyframe( 0, 0, 0, 0 ) );
        key.Add( new Keyframe( 1, 1, 0, 0 ) );
        return key.ToArray();
    }
}
