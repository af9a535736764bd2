/*
 * Animates the hyper-jump reactor's top part and its laser beam. Initialise stores the gap between
 * laser points 1 and 2 and lowers the top to the origin. Open raises the top to a given height.
 * Close lowers it by a fraction of that height, then plays electricity effects, plus the perfect
 * effects when asked, and shakes the pad. Open must run before Close, because Close starts from
 * the height Open stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PadHyperJumpReactor : MonoBehaviour
{
    [SerializeField]
    private Transform topTransform = null;
    [SerializeField]
    private LineRenderer laser = null;
    [SerializeField]
    private AnimationCurve openCurve = null;
    [SerializeField]
    private float openDuration = 0.0f;
    [SerializeField]
    private AnimationCurve closeCurve = null;
    [SerializeField]
    private float closeDuration = 0.0f;
    [SerializeField]
    private StackableShakeController stackableShakeController = null;
    [SerializeField]
    private ParticleSystem[] m_electricityFX = null;
    [SerializeField]
    private ParticleSystem[] m_perfectFX = null;

    private Vector3 middlePointOffset;
    private Vector3[] laserPositions;
    private Vector3 topPosition;
    private Vector3 downPosition;

    public void Initialise()
    {
        // Needs a laser with at least three points, because points 1 and 2 are indexed directly.
        laserPositions = new Vector3[laser.positionCount];
        laser.GetPositions(laserPositions);
        // The gap between points 1 and 2 is kept constant, so that segment of the beam moves
        // rigidly with the top.
        middlePointOffset = laserPositions[2] - laserPositions[1];
        downPosition = new Vector3(0, 0, 0);
        topTransform.localPosition = downPosition;
        laserPositions[2] = downPosition;
        laserPositions[1] = downPosition - middlePointOffset;
        laser.SetPositions(laserPositions);
    }

    public IEnumerator OpenCoroutine(float height)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_HyperJump_Machine_Reveal_01");

        topPosition = new Vector3(0.0f, height, 0.0f);

        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        float time = 0.0f;
        while (time < 1.0f)
        {
            float t = openCurve.Evaluate(time);
            var position = Vector3.LerpUnclamped(downPosition, topPosition, t);
            topTransform.localPosition = position;
            laserPositions[2] = position;
            laserPositions[1] = position - middlePointOffset;
            laser.SetPositions(laserPositions);
            yield return wait;
            // Unlike the door, this uses scaled time, so the reactor stops moving while the time
            // scale is 0.
            time += Time.deltaTime / openDuration;
        }

        topTransform.localPosition = topPosition;
        laserPositions[2] = topPosition;
        laserPositions[1] = topPosition - middlePointOffset;
        laser.SetPositions(laserPositions);
    }

    public IEnumerator CloseCoroutine(float percent, bool perfect)
    {
        if (perfect)
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_HyperJump_Machine_Perfect_01");
        else
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_HyperJump_Machine_Foireux_01");

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Vector3 endPosition = topPosition;
        // Keeps the fraction (1 − percent) of the raised height; for example a height of 4 with
        // percent 0.75 ends at y = 1, and percent 1 returns the top to the ground.
        endPosition.y *= 1.0f - percent;

        float time = 0.0f;
        while (time < 1.0f)
        {
            float t = closeCurve.Evaluate(time);
            var position = Vector3.LerpUnclamped(topPosition, endPosition, t);
            topTransform.localPosition = position;
            laserPositions[2] = position;
            laserPositions[1] = position - middlePointOffset;
            laser.SetPositions(laserPositions);
            yield return wait;
            time += Time.deltaTime / closeDuration;
        }
            
        // The effects and the shake run only once the closing curve has finished, and then the top
        // and laser are set to their exact end position.
        FXsUtilities.Play(m_electricityFX);
        if (perfect)
            FXsUtilities.Play(m_perfectFX);

        stackableShakeController.Shake();
        topTransform.localPosition = endPosition;
        laserPositions[2] = endPosition;
        laserPositions[1] = endPosition - middlePointOffset;
        laser.SetPositions(laserPositions);
    }
}
