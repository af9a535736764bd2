/*
 * Waits the serialized delay in scaled seconds after Start, then deactivates or destroys its
 * GameObject, depending on the disable flag.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterDelay : MonoBehaviour
{
	[SerializeField]
	private float delay;

	[SerializeField]
	private bool disable;

    private IEnumerator Start()
    {
		yield return new WaitForSeconds(delay);


        if (disable)
        {
           gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
