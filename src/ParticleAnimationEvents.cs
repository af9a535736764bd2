/*
 * Lets animations play, stop and check groups of particle emitters by index, even in edit mode.
 * Disable either hides the object at once or waits until all listed emitters have finished. The
 * wait checks every half second before deactivating.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class ParticleAnimationEvents : MonoBehaviour
{
	[SerializeField]
	private pSystems[] pSystems = null;
	
	public void PlayParticleSystem(int i)
	{
		int emittersLength = pSystems[i].emitters.Length;
		for (int e = 0; e < emittersLength; e++)
		{
			// Passing false plays only this emitter and leaves its child systems alone.
			pSystems[i].emitters[e].Play(false);
		}
	}
	
	public void StopParticleSystem(int i)
	{
		int emittersLength = pSystems[i].emitters.Length;
		for (int e = 0; e < emittersLength; e++)
		{
			pSystems[i].emitters[e].Stop(false);
		}
	}
	
	public void Disable(int checkParticleSystems)
	{
		// Any nonzero argument hides the object at once; only 0 waits for the particles first.
		if (checkParticleSystems != 0)
		{
            this.gameObject.SetActive(false);
        }
		else
		{
			StartCoroutine(WaitForParticlesCoroutine());
		}
    }

    private IEnumerator WaitForParticlesCoroutine()
    {
        // WaitForSeconds uses scaled time, so the checks stop while the time scale is 0.
        var wait = new WaitForSeconds(0.5f);
        while (CheckParticlesSystems())
        {
            yield return wait;
        }

        gameObject.SetActive(false);
    }

    private bool CheckParticlesSystems()
    {
        // Returns true as soon as any emitter in any group still has particles; with no emitters
        // it is false, so the object is hidden on the first check.
        int pSystemsLength = pSystems.Length;
        for (int i = 0; i < pSystemsLength; i++)
        {
            int emittersLength = pSystems[i].emitters.Length;
            for (int e = 0; e < emittersLength; e++)
            {
                if (pSystems[i].emitters[e].IsAlive(false))
                    return true;
            }
        }

        return false;
    }
}
