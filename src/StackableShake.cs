/*
 * Camera shake mixer, on the camera. Each Shake adds one shake; shakes that overlap add up. Every
 * frame each running shake gives an offset of Perlin noise per enabled axis, read along the row of
 * its seed and fading out over its duration, and the sum moves the camera from where it would be.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackableShake : MonoBehaviour
{
    public static StackableShake instance;

    // Spreads seeds between 0 and 1 over distinct rows of the noise.
    private const float SeedSpread = 100.0f;

    private class RunningShake
    {
        public StackableShakeParam Param;
        public float Elapsed;
    }

    private List<RunningShake> m_shakes = new List<RunningShake>();
    private Vector3 m_appliedOffset = Vector3.zero;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void Shake(StackableShakeParam param)
    {
        RunningShake shake = new RunningShake();
        shake.Param = param;
        shake.Elapsed = 0.0f;
        m_shakes.Add(shake);
    }

    private void LateUpdate()
    {
        Vector3 offset = Vector3.zero;

        for (int i = m_shakes.Count - 1; i >= 0; i--)
        {
            RunningShake shake = m_shakes[i];
            shake.Elapsed += Time.deltaTime;

            if (shake.Elapsed >= shake.Param.duration)
            {
                m_shakes.RemoveAt(i);
                continue;
            }

            float fade = 1.0f - shake.Elapsed / shake.Param.duration;
            float amplitude = shake.Param.amplitude * fade;
            float noiseTime = shake.Elapsed * shake.Param.frequency;

            if (shake.Param.enableX)
            {
                offset.x += Noise(shake.Param.seed.x, noiseTime) * amplitude;
            }
            if (shake.Param.enableY)
            {
                offset.y += Noise(shake.Param.seed.y, noiseTime) * amplitude;
            }
            if (shake.Param.enableZ)
            {
                offset.z += Noise(shake.Param.seed.z, noiseTime) * amplitude;
            }
        }

        // Only the change of the offset is applied, so whatever else moves the camera keeps working.
        transform.localPosition += offset - m_appliedOffset;
        m_appliedOffset = offset;
    }

    // Perlin noise centred on 0, between -1 and 1.
    private static float Noise(float seed, float time)
    {
        return Mathf.PerlinNoise(seed * SeedSpread, time) * 2.0f - 1.0f;
    }
}
