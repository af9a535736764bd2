/*
 * Slides the two halves of the launch pad door between their closed and open local positions.
 * Initialise snaps both halves shut. The open and close coroutines each play a sound and follow an
 * animation curve over a normalized time from 0 to 1. They then snap the halves to their exact end
 * positions, and closing also shakes the pad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PadDoor : MonoBehaviour
{
	[SerializeField]
	private Transform m_doorTop = null;
	[SerializeField]
	private Vector3 m_doorTopOpenPos = Vector3.zero;
	[SerializeField]
	private Vector3 m_doorTopClosePos = Vector3.zero;

	[SerializeField]
	private Transform m_doorBottom = null;
	[SerializeField]
	private Vector3 m_doorBottomOpenPos = Vector3.zero;
	[SerializeField]
	private Vector3 m_doorBottomClosePos = Vector3.zero;

	[SerializeField]
	private AnimationCurve m_openCurve = null;
	[SerializeField]
	private float m_openDuration = 0.0f;
	[SerializeField]
	private AnimationCurve m_closeCurve = null;
	[SerializeField]
	private float m_closeDuration = 0.0f;
	[SerializeField]
	private StackableShakeController m_stackableShakeController = null;

	public void Initialise()
	{
		m_doorTop.localPosition = m_doorTopClosePos;
		m_doorBottom.localPosition = m_doorBottomClosePos;
	}

	public IEnumerator OpenCoroutine()
	{
		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Door_Open_01");
		
		// One WaitForEndOfFrame is reused across iterations so that no new object is made each
		// frame.
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		float time = 0.0f;
		while(time < 1.0f)
		{
			// LerpUnclamped lets curve values below 0 or above 1 overshoot the end positions for a
			// bounce.
			float t = m_openCurve.Evaluate(time);
			m_doorTop.localPosition = Vector3.LerpUnclamped(m_doorTopClosePos, m_doorTopOpenPos, t);
			m_doorBottom.localPosition = Vector3.LerpUnclamped(m_doorBottomClosePos, m_doorBottomOpenPos, t);

			yield return wait;

			// Time advances on unscaled delta, so the door still moves while the game is paused;
			// with a 0.5 s duration at 60 fps it gains about 0.033 per frame and ends after about
			// 30 frames.
			time += Time.unscaledDeltaTime / m_openDuration;
		}

		// The loop stops at a time near 1 rather than exactly 1, so this sets the exact end
		// positions.
		m_doorTop.localPosition = m_doorTopOpenPos;
		m_doorBottom.localPosition = m_doorBottomOpenPos;
	}

	public IEnumerator CloseCoroutine()
	{
		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Door_Close_01");

		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		float time = 0.0f;
		while(time < 1.0f)
		{
			float t = m_closeCurve.Evaluate(time);
			m_doorTop.localPosition = Vector3.LerpUnclamped(m_doorTopOpenPos, m_doorTopClosePos, t);
			m_doorBottom.localPosition = Vector3.LerpUnclamped(m_doorBottomOpenPos, m_doorBottomClosePos, t);

			yield return wait;

			time += Time.unscaledDeltaTime / m_closeDuration;
		}

        // The shake fires only when the door has fully closed, just before the halves are set to
        // their closed positions.
        m_stackableShakeController.Shake();
		m_doorTop.localPosition = m_doorTopClosePos;
		m_doorBottom.localPosition = m_doorBottomClosePos;
	}
}
