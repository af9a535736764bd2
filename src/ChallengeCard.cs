/*
 * Shows one challenge as a UI card and plays its end-of-run reveal. SetData fills the card from a
 * Challenge, either at the run's start value or at its current count. The gauge's fill ratio is
 * carried in the blue channel of GaugeFill's color, and the red and green channels act as
 * highlight flashes. The coroutines FillGauge, CompletionAnim and GoldTextCoroutine are driven by
 * the ChallengeUIRoot given to Initialise. Each coroutine polls that root's skip flag and snaps to
 * its final visuals when the flag is set. Initialise must run before SetData, since SetData uses
 * the cached star list and root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeCard : MonoBehaviour
{
	public Image BG;
	public Text Description;
	public Text Counter;
	[Header("Image")]
	public Image GaugeFill;
	public GameObject StarRoot;
	public Image Icon;
	public Sprite NeutralSprite;
	public Sprite GoldSprite;

	[Header("Gold Text Animation")]
	public Text GoldText;
	public Text GoldGainText;
	public AnimationCurve alphaCurve;
	public AnimationCurve scaleCurve;
	public CanvasGroup canvasGroup;
	
	[Header("FX")]
	public ParticleSystem[] GoldFX;
	public ParticleSystem[] highlightFX;

	[Header("Reload")]
	public GameObject Reload;

	private ChallengeUIRoot m_root = null;
	private List<ChallengeStarUI> m_stars = null;
	private Challenge m_challenge = null;

	public void Initialise(ChallengeUIRoot root)
	{
		m_root = root;
		// Caches the star widgets under StarRoot once; SetData then shows or hides them by index.
		m_stars = StarRoot.GetComponentsInChildren<ChallengeStarUI>().ToList();
	}

	public void SetData(Challenge challenge, bool initialValue = false)
	{
		m_challenge = challenge;

		Description.text = string.Format("CHALLENGE_{0:d3}", challenge.Data.Id);
		// With initialValue the card shows progress as it was when the run started, so FillGauge
		// can animate from there. For example, StartRunData 3 and Datatreshold 10 give "3/10" and
		// a blue value of 0.3. Counts above the threshold are clamped, so the display stops at
		// "10/10" and 1.0.
		int currentValue = Mathf.Clamp(initialValue ? challenge.StartRunData : challenge.curentDataCount, 0, challenge.Data.Datatreshold);
		float fillValue = Mathf.Clamp01((float)(initialValue ? challenge.StartRunData : challenge.curentDataCount) / challenge.Data.Datatreshold);
		Counter.text = currentValue + "/" + challenge.Data.Datatreshold;

		for(int i = 0; i < m_stars.Count; ++i)
		{
			ChallengeStarUI star = m_stars[i];

			// Only the first StarReward stars stay active, and CompletionAnim skips inactive ones.
			// The Completed child is reset to its rest pose because CompletionAnim tweens it away.
			star.gameObject.SetActive(i < challenge.Data.StarReward);
			star.Completed.gameObject.SetActive(true);
			star.Completed.transform.localPosition = Vector3.zero;
			star.Completed.transform.localScale = Vector3.one;
			star.Completed.color = Color.white;
		}

		// Red and green start at 0; FillGauge raises them during its flash steps.
		GaugeFill.color = new Color(0.0f, 0.0f, fillValue, 1.0f);

		Icon.sprite = m_root.GetChallengeVisual(challenge.Data.Action) ;

		string goldtext = challenge.Data.RewardGold.ToString();
		GoldText.text = goldtext;
		GoldGainText.text = "+" + goldtext;
	}

	public void ResetVisual()
	{
		// Undoes GoldTextCoroutine's effects (faded content, shown gain text, gold background) so
		// the card can be reused.
		canvasGroup.alpha = 1.0f;
		GoldGainText.gameObject.SetActive(false);
		SetComplete(false);
	}

	public IEnumerator FillGauge()
	{
		float initialCompletionRate = m_challenge.GetInitialCompletionRate();
		float currentCompletionRate = m_challenge.GetCompletionRate();

		float startRunValue = m_challenge.StartRunData;
		float challengeTreestHold = m_challenge.Data.Datatreshold;
		float runValue = Mathf.Clamp(m_challenge.curentDataCount, 0, challengeTreestHold);

		// With no progress this run there is nothing to animate, and the gauge keeps what SetData
		// set.
		if (currentCompletionRate <= initialCompletionRate)
		{
			yield break;
		}

		WaitForEndOfFrame wait = new WaitForEndOfFrame();

		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_Jauge_Fill_01");
		//step 1 : fill the first part
		Color initialColor = new Color(0.0f, 0.0f, initialCompletionRate, 1.0f);
		Color filledColor = new Color(1.0f, 0.0f, currentCompletionRate, 1.0f);
		// Step 1 runs for about 0.5 seconds of unscaled time. It moves blue from the start ratio
		// to the current ratio, raises red to 1 and counts the number up. After the loop, whether
		// it finished or was skipped, the final values are forced.
		for (float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime / 0.5f)
		{
			if (m_root.GetSkiped() == true)
			{
				break;
			}
			GaugeFill.color = Color.Lerp(initialColor, filledColor, t);
			// For example, a start of 3, a current count of 7 and t = 0.5 show "5/10".
			int runText = (int)Mathf.Lerp(startRunValue, runValue, t);
			Counter.text = runText + "/" + m_challenge.Data.Datatreshold;
			yield return wait;
		}
		FXsUtilities.Play(highlightFX);
		Counter.text = runValue + "/" + m_challenge.Data.Datatreshold;
		GaugeFill.color = filledColor;
		// A completed challenge flashes toward white by raising green for 0.25 seconds, then drops
		// red and green back for 0.25 seconds. An incomplete one only fades red back.
		if (currentCompletionRate >= 1.0f)
		{
			//step 2 : go to white
			Color whiteColor = new Color(1.0f, 1.0f, currentCompletionRate, 1.0f);
			for (float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime / 0.25f)
			{
				if (m_root.GetSkiped() == true)
				{
					break;
				}

				GaugeFill.color = Color.Lerp(filledColor, whiteColor, t);
				yield return wait;
			}
			GaugeFill.color = whiteColor;
			//step 3: go back full blue
			Color endColor = new Color(0.0f, 0.0f, currentCompletionRate, 1.0f);
			for (float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime / 0.25f)
			{
				if (m_root.GetSkiped() == true)
				{
					break;
				}

				GaugeFill.color = Color.Lerp(whiteColor, endColor, t);
				yield return wait;
			}
			GaugeFill.color = endColor;			
		}
		else
		{
			Color endColor = new Color(0.0f, 0.0f, currentCompletionRate, 1.0f);
			//step 2 : only step to the end
			for (float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime / 0.25f)
			{
				if (m_root.GetSkiped() == true)
				{
					break;
				}
				GaugeFill.color = Color.Lerp(filledColor, endColor, t);
				yield return wait;
			}
			GaugeFill.color = endColor;
		}
	}

	public IEnumerator CompletionAnim()
	{
		foreach(var star in m_stars)
		{
			// Stars hidden by SetData report inactive here and are skipped.
			if(star.Completed.isActiveAndEnabled == false)
			{
				continue;
			}

			float time = 0.25f;

			//position
			TweenPosition.AddTween(star.Completed.gameObject, star.Completed.transform.localPosition, star.Completed.transform.localPosition + new Vector3(0.0f, 200.0f, 0.0f), time);
			//alpha
			TweenAlpha.AddTween(star.Completed.gameObject, 1.0f, 0.0f, time);

			// Each star rises 200 units, fades out and grows to three times size over 0.25
			// seconds. The next star starts 0.15 seconds later, so the tweens overlap.
			TweenScale.AddTween(star.Completed.gameObject, star.transform.localScale, Vector3.one * 3.0f, time);
			
			FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_LittleStar_01");

			yield return m_root.SkipableWaitCoroutine(0.15f);
		}
	}

	public IEnumerator GoldTextCoroutine()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();

		//fade out the card content
		for (float t = 1.0f; t > 0.0f && m_root.GetSkiped() == false; t -= Time.unscaledDeltaTime * 4.0f)
		{
			canvasGroup.alpha = t;
			yield return wait;
		}

		canvasGroup.alpha = 0.0f;

		// The background turns gold and the gold FX play while the content is invisible.
		SetComplete();

		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_Reward_Apparition_01");

		//init element
		Transform goldTextTransform = GoldGainText.transform;
		Color baseColor = GoldGainText.color;
		// The text starts at the curves' t = 0 values before it is activated, so no frame shows it
		// at its old alpha or scale.
		GoldGainText.color = new Color(baseColor.r, baseColor.g, baseColor.b, alphaCurve.Evaluate(0.0f));
		float scale = scaleCurve.Evaluate(0.0f);
		goldTextTransform.localScale = new Vector3(scale, scale, scale);
		GoldGainText.gameObject.SetActive(true);
		// The gain text follows alphaCurve and scaleCurve over about 0.5 seconds, then snaps to
		// the curves' t = 1 values.
		for (float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime * 2.0f)
		{
			if (m_root.GetSkiped() == true)
			{
				break;
			}

			float alpha = alphaCurve.Evaluate(t);
			scale = scaleCurve.Evaluate(t);
			goldTextTransform.localScale = new Vector3(scale, scale, scale);
			GoldGainText.color = new Color(baseColor.r, baseColor.g, baseColor.b, alpha);
			yield return wait;
		}
		
		GoldGainText.color = new Color(baseColor.r, baseColor.g, baseColor.b, alphaCurve.Evaluate(1.0f));
		scale = scaleCurve.Evaluate(1.0f);
		goldTextTransform.localScale = new Vector3(scale, scale, scale);

		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_Square_Text_Disparition_01");
		
		
		yield return m_root.SkipableWaitCoroutine(0.5f);
	}

	/// <summary>
	/// m_canReject records which Reload state Update last applied, and m_allowReject is the state
	/// AllowReload requested. SetActive is called only when the two differ.
	/// </summary>
	bool m_canReject = true;
	bool m_allowReject = true;
	public void Update()
	{
		if (m_allowReject == false && m_canReject == true)
		{
			Reload.gameObject.SetActive(false);
			m_canReject = false;
		}
		if(m_allowReject == true && m_canReject == false)
		{
			Reload.gameObject.SetActive(true);
			m_canReject = true;
		}
	}

	/// <summary>
	/// With complete false, the neutral sprite is restored and no FX play.
	/// </summary>
	public void SetComplete(bool complete = true)
	{
		BG.sprite = complete ? GoldSprite : NeutralSprite;

		if (complete)
			FXsUtilities.Play(GoldFX);
	}

	public void OnReloadRequested()
	{
		// The root decides what a reload does with this card.
		m_root.ReloadRequest(this);
	}

	public void AllowReload(bool canReload)
	{
		m_allowReject = canReload;
	}
}
