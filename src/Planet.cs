/*
 * A planet the player lands on. A collision makes the player land on its circle collider, and its
 * reactor charge is handed out once. Bursting planets also grow a charge effect with the burst
 * angle, trigger animator states, and play a charge sound that stops on burst or jump. Each
 * instance takes a sequential id from a static counter.
 */
using System;
using FMODUnity;
using UnityEngine;

public class Planet : MonoBehaviour, IJumperCollider
{
	[Header ("Reactor")]
	public int FillCharge = 20;
	public float DistanceWeigt = 100;
	
	[Header ("Tags")]
	public PlanetType PlanetStyle;
	public bool Targetable = false;

	[Header ("Visual")]
	public int TextureID = -1;

	[HideInInspector]
	public bool ApplyCameraEffect = true;
	[HideInInspector]
	public bool OverrideDefault = false;
	[HideInInspector]
	public Transform CameraTarget;
	[HideInInspector]
	public float CameraZoom;
	[HideInInspector]
	public bool CameraTargettable = false;
	[HideInInspector]
	public Planet NextPlanet;

	[Header ("Bursting")]
	public float BreakAngle = 0.0f;
	public GameObject ChargeEffect;
	public GameObject BurstFX;

	Vector3 InitialSize;

	SpriteRenderer m_renderer;

	/// <summary>
	/// This counter is shared by all planets and is never reset here, so ids keep rising across
	/// instances.
	/// </summary>
	static int ID = 0;
	int _id;

	private FMOD.Studio.EventInstance m_ImpactSound;
	private Animator m_planetAnimator;

	public int Id
	{
		get { return _id; }
	}
	public virtual void OnCollid(Player player)
	{
		player.Land(GetComponent<CircleCollider2D>());
	}

	void Awake ()
	{
		_id = ID++;
		// Only bursting planets record the effect's starting scale. Others leave InitialSize at
		// zero, and OnJump then resets ChargeEffect to zero scale.
		if (PlanetStyle == PlanetType.Bursting)
			InitialSize = ChargeEffect.transform.localScale;

		m_planetAnimator = GetComponentInChildren<Animator>();
	}

	public void SetSprite(Sprite sprite)
	{
		m_renderer = GetComponentInChildren<SpriteRenderer>();
		m_renderer.sprite = sprite;
	}

	public int GiveCharge()
	{
		// Later calls return 0, so the charge can be collected only once.
		int fill = FillCharge;
		FillCharge = 0;
		return fill;
	}

	public void PlayImpact(Vector3 transformPosition)
	{
		if (PlanetStyle == PlanetType.Bursting)
		{
			if(m_planetAnimator != null)
			{
				m_planetAnimator.SetTrigger("Collid");
			}

			// play sound on collid
			StopSound();
			m_ImpactSound = RuntimeManager.CreateInstance("event:/SD/Enemy/SFX_Enemy_PlanetBomb_Charge_01");
			m_ImpactSound.start();
		}
	}

	public void SetBurstAngle(float angle)
	{
		// t is the fraction of BreakAngle reached, sign ignored. For example, angle -30 with
		// BreakAngle 60 gives 0.5, which is halfway to scale 2. Lerp clamps t above 1.
		float t = Math.Abs(angle / BreakAngle);
		ChargeEffect.transform.localScale = Vector3.Lerp(InitialSize, new Vector3(2, 2, 2), t);
	}

	public void Burst()
	{
		if(BurstFX != null)
			Instantiate(BurstFX, transform.position, Quaternion.identity);

		StopSound();
	}

	public void OnJump()
	{
		StopSound();
		
		if(m_planetAnimator != null)
		{
			m_planetAnimator.SetTrigger("Leave");
		}

		if(ChargeEffect != null)
		{
			ChargeEffect.transform.localScale = InitialSize;
		}
	}

	public void StopSound()
	{
		// Skips the stop when no valid sound instance exists.
		if(m_ImpactSound.isValid())
		{
			m_ImpactSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			m_ImpactSound.release();
		}
	}
}
