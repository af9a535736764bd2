/*
 * Plays camera shakes defined in StackableShakeData assets through the shared StackableShake
 * instance. It can play all of them in order or one picked by index, and can also play them on
 * enable. Each entry may wait its own delay first, and may get fresh random seeds so repeated
 * shakes do not look identical.
 */
using System.Collections;
using UnityEngine;

public class StackableShakeController : MonoBehaviour
{
    private void OnEnable()
    {
        if (this.shakeOnEnable)
        {
            base.StartCoroutine(this.ShakeCoroutine());
        }
    }

    public void Shake()
    {
        base.StartCoroutine(this.ShakeCoroutine());
    }

    public void Shake(int index)
    {
        base.StartCoroutine(this.ShakeCoroutine(index));
    }

    /// <summary>
    /// Delays add up because each entry waits before firing and the loop runs in order: delays of
    /// 0.2 and 0.3 fire the second shake 0.5 s after the call. Nothing plays if no StackableShake
    /// instance exists when the coroutine starts.
    /// </summary>
    private IEnumerator ShakeCoroutine()
    {
        if (StackableShake.instance == null)
        {
            yield break;
        }
        for (int i = 0; i < this.datas.Length; i++)
        {
            StackableShakeParam param = this.datas[i].stackableShakeParam;
            if (param.delay > 0f)
            {
                yield return new WaitForSeconds(param.delay);
            }

            if (!param.randomSeed)
            {
                StackableShake.instance.Shake(param);
                continue;
            }

            // Each enabled axis gets a new seed between 0 and 1; disabled axes keep the seed
            // stored in the asset.
            StackableShakeParam seeded = param;
            if (param.enableX)
            {
                seeded.seed.x = UnityEngine.Random.value;
            }
            if (param.enableY)
            {
                seeded.seed.y = UnityEngine.Random.value;
            }
            if (param.enableZ)
            {
                seeded.seed.z = UnityEngine.Random.value;
            }
            StackableShake.instance.Shake(seeded);
        }
    }

    /// <summary>
    /// The index must lie inside datas, and only that one entry's delay and seeding apply.
    /// </summary>
    private IEnumerator ShakeCoroutine(int index)
    {
        if (StackableShake.instance == null)
        {
            yield break;
        }
        StackableShakeParam param = this.datas[index].stackableShakeParam;
        if (param.delay > 0f)
        {
            yield return new WaitForSeconds(param.delay);
        }
        if (param.randomSeed)
        {
            StackableShakeParam shakeParam = param;
            if (param.enableX)
            {
                shakeParam.seed.x = UnityEngine.Random.value;
            }
            if (param.enableY)
            {
                shakeParam.seed.y = UnityEngine.Random.value;
            }
            if (param.enableZ)
            {
                shakeParam.seed.z = UnityEngine.Random.value;
            }
            StackableShake.instance.Shake(shakeParam);
        }
        else
        {
            StackableShake.instance.Shake(param);
        }
    }

    [SerializeField]
    private bool shakeOnEnable;

    [SerializeField]
    private StackableShakeData[] datas;
}
