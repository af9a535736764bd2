/*
 * A rotating highlight sprite that fades in when enabled, and fades out and then destroys itself
 * when disabled. Both fades ease with smoothstep over fadeDuration seconds and start from the
 * current colour, so a fade-out that interrupts a fade-in continues from the partial alpha. Update
 * spins it about Z at rotationSpeed times the direction given to Enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetHightLight : MonoBehaviour
{	
	[SerializeField] private Color color;
	[SerializeField] private float fadeDuration;
	[SerializeField] private float rotationSpeed;
	[SerializeField] private SpriteRenderer spriteRenderer;
	private Transform trsf;
	private Color currentColor;
	private Color fadedColor;
	private float rotationDirection;

	private static readonly Vector3 rotationVector = new Vector3(0, 0, 1);

	void Awake ()
	{
		trsf = transform;
		// This is the same hue as color at zero alpha. Enable depends on it having been set here.
		fadedColor = new Color(color.r, color.g, color.b, 0.0f);
	}

	public void Enable(Vector3 scale, float rotationDir)
	{
		currentColor = fadedColor;
		spriteRenderer.color = currentColor;
		StartCoroutine(FadeINCoroutine());
		trsf.localScale = scale;
		rotationDirection = rotationDir;
	}

	public void Disable()
	{
		// Stops a running fade-in so the two coroutines do not fight over the colour.
		StopAllCoroutines();
		StartCoroutine(FadeOUTCoroutine());
	}

	void Update ()
	{
		trsf.Rotate(rotationVector * rotationSpeed * rotationDirection * Time.deltaTime, Space.Self);
	}

	IEnumerator FadeINCoroutine()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		Color startColor = currentColor;
		float cursor = 0.0f;
		while (cursor < 1.0f)
		{
			// For example, cursor 0.25 gives t 0.15625 and cursor 0.5 gives 0.5, easing both ends.
			float t = cursor * cursor * (3f - 2f * cursor); // smoothstep
			currentColor = Color.Lerp(startColor, color, t);
			spriteRenderer.color = currentColor;
			yield return wait;
			cursor += Time.deltaTime / fadeDuration;
		}
		// Snaps to the exact target, because the loop exits before t reaches 1.
		currentColor = color;
		spriteRenderer.color = currentColor;
	}
	
	IEnumerator FadeOUTCoroutine()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		Color startColor = currentColor;
		float cursor = 0.0f;
		while (cursor < 1.0f)
		{
			float t = cursor * cursor * (3f - 2f * cursor); // smoothstep
			currentColor = Color.Lerp(startColor, fadedColor, t);
			spriteRenderer.color = currentColor;
			yield return wait;
			cursor += Time.deltaTime / fadeDuration;
		}
		currentColor = fadedColor;
		spriteRenderer.color = currentColor;
		// The highlight is single-use, so the object is gone once the fade-out ends.
		Destroy(gameObject);
	}
}
