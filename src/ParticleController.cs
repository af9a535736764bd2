/*
 * Plays a set of particle systems and can disable or destroy its GameObject after a delay.
 * OnEnable starts playback when m_playOnAwake is set and, unless deactivation is None, schedules
 * DeactivationCoroutine; because of ExecuteInEditMode this also runs in the editor. Setup gathers
 * the child systems so they are started from here.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class ParticleController : MonoBehaviour {
    
    private enum DeactivationMethod {None = 0, Disable = 1, Destroy = 2};

    [SerializeField]
    private bool m_playOnAwake;

    [SerializeField]
    private ParticleSystem[] m_particleSystems;

    [SerializeField]
    private DeactivationMethod m_deactivationMethod;
    [SerializeField]
    private float m_deactivationDelay;

    [SerializeField]
    private SortingLayer sortingLayer;

    [SerializeField]
    private bool m_setup;

    public void Setup()
    {
        // Replaces the serialized list with every system on this object and its children, then
        // turns off their play-on-awake and motion vectors.
        m_particleSystems = GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < m_particleSystems.Length; i++)
        {
            var main = m_particleSystems[i].main;
            main.playOnAwake = false;
        }

        for (int i = 0; i < m_particleSystems.Length; i++)
        {
            var renderer = m_particleSystems[i].GetComponent<ParticleSystemRenderer>();
            renderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
        }


    }

    void OnEnable () {
        if (m_playOnAwake)
        {
            Play();
        }


        if (m_deactivationMethod != DeactivationMethod.None)
        {
            StartCoroutine(DeactivationCoroutine());
        }
	}


    public void Play()
    {
        for (int i = 0; i < m_particleSystems.Length; i++)
        {
            if (m_particleSystems[i] != null)
            {
                // Passing false plays only this system, not its children; null entries are
                // skipped.
                m_particleSystems[i].Play(false);
            }

        }
    }

    public void Stop()
    {

        for (int i = 0; i < m_particleSystems.Length; i++)
        {
            m_particleSystems[i].Stop(false);
        }
    }

    IEnumerator DeactivationCoroutine()
    {
        // WaitForSeconds uses scaled time, so slowing time delays deactivation.
        yield return new WaitForSeconds(m_deactivationDelay);

        if (m_deactivationMethod == DeactivationMethod.Disable)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // Any method other than Disable ends here, since None never starts the coroutine.
            Destroy(gameObject);
        }
    }
}
