/*
 * A Planet that catches the player on contact and snaps the player to its own position and
 * rotation. With AutoJump it fires the player at once; otherwise it shows its "on" visuals and
 * keeps the player waiting until Bump is called. Update swings its z rotation back and forth
 * around the angle it was placed at. Start caches that angle and the Animator, which both paths
 * and Update use.
 */
using UnityEngine;

public class JumperBumper : Planet, IJumperCollider
{
    public bool AutoJump  = true;

    [Header("Bumper")]
    public float JumpForce;
    public float AngleAmplitude;
    public float AngleSpeed;

    [Header("Visual")]
    public SpriteRenderer Visual;
    public SpriteRenderer Logo;
    public Transform FXRoot;
    public GameObject GaugeFill;
    public GameObject OnLogo;
    public GameObject BumpFX_prefab;
    float m_curentAngle;
    float m_initialAngle;
    /// <summary>
    /// Either 1 or -1; it flips each time the swing reaches a limit.
    /// </summary>
    float m_rotationDirection = 1;
    Animator m_animator;
    // Start is called before the first frame update
    public void Start()
    {
        Vector3 euler =  this.transform.rotation.eulerAngles;
        m_initialAngle = euler.z;
        m_animator = this.GetComponent<Animator>();
        if(OnLogo != null)
            OnLogo.SetActive(false);
        if(GaugeFill != null)
            GaugeFill.SetActive(false);
    }

    /// <summary>
    /// The player takes the bumper's current swing angle. In manual mode the Enter animation plays,
    /// and the visuals turned on here stay on until Bump resets them.
    /// </summary>
    public override void OnCollid(Player player)
    {
        base.OnCollid(player);
        player.transform.rotation = transform.rotation;
        player.transform.position = transform.position;

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Canon_Enter_01");
        if (AutoJump)
        {
            Bump(player);
            player.Addforce(JumpForce);
            player.OnAutoBump();
        }
        else
        {
            OnLogo.SetActive(true);
            GaugeFill.SetActive(true);
            Logo.gameObject.SetActive(false);
            m_animator.SetTrigger("Enter");
            player.WaitBumper();
        }
    }

    /// <summary>
    /// Both modes use this. Only manual mode undoes the visuals set in OnCollid and adds the 0.125
    /// s input lock.
    /// </summary>
    public void Bump(Player player)
    {
        if(!AutoJump)
        {
            OnLogo.SetActive(false);
            GaugeFill.SetActive(false);
            Logo.gameObject.SetActive(true);
            player.LockInputFor(0.125f);
        }
        player.ChallengeManager.OnBumperUsed();
        m_animator.SetTrigger("Bump");
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Canon_Shot_01");
    }

    public void PlayFX()
    {
        TimeManager.instance.SetTimeScale(0.05f, 0.05f);
        PoolManager.instance.GetObject(BumpFX_prefab, FXRoot.position, FXRoot.rotation);
    }

    // Update is called once per frame
    public void Update()
    {
        // With zero amplitude the rotation is left as it is. Otherwise the angle moves at
        // AngleSpeed degrees per second and reverses at ±AngleAmplitude. For example, with
        // amplitude 30 and speed 60 it reaches 30 after 0.5 s, then swings to -30. An amplitude of
        // 360 or more never reverses, so the bumper keeps spinning.
        if (AngleAmplitude != 0)
        {
            m_curentAngle += Time.deltaTime * AngleSpeed*m_rotationDirection;
            if (Mathf.Abs(m_curentAngle) > AngleAmplitude && AngleAmplitude < 360)
            {
                m_curentAngle = AngleAmplitude * Mathf.Sign(m_curentAngle);
                m_rotationDirection *= -1;
            }
            // The offset is from m_initialAngle, so the swing is centred on the rotation the
            // bumper was placed with.
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, m_curentAngle + m_initialAngle));
        }
    }

}
