/*
 * Drives the robot's trail look. One call recolours the trail and its glow. Another picks a preset
 * from the inspector array by an integer stat level, then applies that preset's width, lifetime
 * and set of playing particle systems.
 */
using UnityEngine;

public class PlayerTrail : MonoBehaviour
{
    [SerializeField]
    private TrailRenderer trailRenderer;

    [SerializeField]
    private ParticleSystem glow;

    [SerializeField]
    private ParticleSystem[] pSystems;
    
    [SerializeField]
    private TrailParams[] trailParams;


    /// <summary>
    /// One preset per stat level. particlesToPlay is read index-for-index alongside pSystems, so it
    /// needs one flag per system.
    /// </summary>
    [System.Serializable]
    private struct TrailParams
    {
        public bool enableTrail;
        
        public float trailScale;
        public float trailTime;
        
        public bool playParticles;

        public bool[] particlesToPlay;
    }
    
    public void ChangeTrailColor(Gradient trailGradient, Color glowColor)
    {
        trailRenderer.colorGradient = trailGradient;
        ChangeParticleSystemColor(glow, glowColor);
    }

    /// <summary>
    /// Out-of-range levels are clamped, not rejected: with three presets, a stat of 7 uses entry 2
    /// and -1 uses entry 0.
    /// </summary>
    public void ChangeTrailStat(int stat)
    {
        if (stat >= trailParams.Length)
        {
            stat = trailParams.Length - 1;
        }
        else if (stat < 0)
        {
            stat = 0;
        }
        
        if (trailParams[stat].enableTrail)
        {
            // enables the trail
            trailRenderer.enabled = true;
            // the trail's scale
            trailRenderer.startWidth = trailParams[stat].trailScale;
            trailRenderer.endWidth = trailParams[stat].trailScale;
            // the trail's persistance
            trailRenderer.time = trailParams[stat].trailTime;
        }
        else
        {
            // disables the trail
            trailRenderer.enabled = false;
        }

        // plays the particles
        if (trailParams[stat].playParticles)
        {
            for (int i = 0; i < pSystems.Length; i++)
            {
                if (trailParams[stat].particlesToPlay[i])
                {
                    // Play(false) and Stop(false) act on this system only, not on its children, so
                    // each child system needs its own entry in pSystems.
                    pSystems[i].Play(false);
                }
                else
                {
                    pSystems[i].Stop(false);
                }
            }
        }
        // otherwise stops all the particles
        else
        {
            for (int i = 0; i < pSystems.Length; i++)
            {
                pSystems[i].Stop(false);
            }
        }
    }

    private void ChangeParticleSystemColor(ParticleSystem p, Color c)
    {
        // The main module is an accessor, so writing through this local copy still changes the
        // particle system.
        var main = p.main;
        main.startColor = new ParticleSystem.MinMaxGradient(c);
    }
}
