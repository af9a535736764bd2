/*
 * Makes a decoration bob up and down and sway around two axes, using sine waves centred on its
 * starting pose. Awake records the local start position and a random phase before Update runs, so
 * copies placed side by side move out of step with each other.
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour
{
	[SerializeField]
	private bool m_translate;
	[SerializeField]
	private float m_sinusAmplitude;
	[SerializeField]
	private float m_sinusFrequency;
	[SerializeField]
	private bool m_rotate;
	[SerializeField]
	private Vector3 m_angleAxis1;
	[SerializeField]
	private Vector3 m_angleAxis2;
	[SerializeField]
	private Vector2 m_rotationAmplitude;
	[SerializeField]
	private Vector2 m_rotationFrequency;

	private float m_randomPhase;
	
	private Transform m_transform;
	private Vector3 m_startPosition;
	
	private void Awake()
	{
		m_transform = transform;
		m_startPosition = m_transform.localPosition;
		m_randomPhase = Random.Range(0, Mathf.PI * 2f);
	}
	
	private void Update()
	{
		if (m_translate)
		{
			// The offset is applied only along local y. For example, amplitude 0.5 and frequency 2
			// move the object between 0.5 below and 0.5 above its start, with one full cycle every
			// π seconds.
			m_transform.localPosition = m_startPosition + new Vector3(0, Mathf.Sin(Time.time * m_sinusFrequency + m_randomPhase) * m_sinusAmplitude, 0);	
		}

		if (m_rotate)
		{
			float angle1 = Mathf.Sin(Time.time * m_rotationFrequency.x + m_randomPhase) * m_rotationAmplitude.x;
			float angle2 = Mathf.Sin(Time.time * m_rotationFrequency.y + m_randomPhase) * m_rotationAmplitude.y;

			// The rotation is rebuilt from scratch every frame and replaces any rotation set
			// elsewhere. Both angles use the same random phase.
			m_transform.localRotation = Quaternion.AngleAxis(angle1, m_angleAxis1) * Quaternion.AngleAxis(angle2, m_angleAxis2);
		}
	}
}
