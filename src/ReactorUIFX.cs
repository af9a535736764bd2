/*
 * Plays the gauge's fill-in or drain-out animation at a segment's bottom edge, sized to that
 * segment, then hides itself after 1.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class ReactorUIFX : MonoBehaviour
{
    public Animator Animator;
    public RectTransform RectTrans;
    public void Activate(bool b)
    {
        gameObject.SetActive(b);
    }

    public void PlayOutFx(Vector3 origin, Vector2 maxSize)
    {
        Activate(true);
        transform.localPosition = origin - new Vector3(0, maxSize.y/2, 0);
        RectTrans.sizeDelta = new Vector2(maxSize.x, maxSize.y);
        Animator.SetTrigger("Out");
        // Stopping earlier coroutines restarts the hide timer, so a new effect is not cut short by
        // a previous one's delay.
        StopAllCoroutines();
        StartCoroutine(DisableFxRoot());
    }

    IEnumerator DisableFxRoot()
    {
        yield return new WaitForSeconds(1.3F);
        Activate(false);
    }

    public void PlayInFX(Vector3 origin, Vector2 maxSize)
    {
        Activate(true);
        transform.localPosition = origin - new Vector3(0, maxSize.y / 2, 0);
        RectTrans.sizeDelta = new Vector2(maxSize.x, maxSize.y);
        Animator.SetTrigger("In");
        StopAllCoroutines();
        StartCoroutine(DisableFxRoot());
    }
}
