/*
 * Moves a collectible through three states. SetRepulse pushes it along a direction for 0.2 s, then
 * it is attracted toward the player, accelerating and steering gradually from the push direction
 * to the player. SetAttracked goes straight to attraction. Collisions are ignored during the push;
 * otherwise the object spawns a pooled feedback object and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class CollectibleFollower : MonoBehaviour, IJumperCollider, IPowerUpCllider {

    protected enum FollowerState
    {
        Static,
        Attracted,
        Repulsed
    }
    public GameObject Visual;
    public GameObject FeedbackRecoted;

    /// <summary>
    /// When false, movement and the repulse wait use unscaled time, so the object keeps moving
    /// while the time scale is lowered.
    /// </summary>
    [HideInInspector]
   public bool ScaleTime = true;

    [Header("attraction")]
    public float AttractionSpeed;
    private Vector3 m_repulseDirectop;

    protected Player m_player;
    protected FollowerState m_state;
    /// <summary>
    /// Seconds spent attracted, clamped to 1; it is the lerp weight that turns the travel direction
    /// toward the player.
    /// </summary>
    private float m_lerpByTime;

    void Start () {
		
	}
	
	void Update () {
        //Scalar la timescale pour la routine de feedback
        float DeltaTime = ScaleTime ? Time.deltaTime : Time.unscaledDeltaTime;
        if (m_state == FollowerState.Attracted)
        {
            // leave if player is dead
            if (!m_player.IsAlive())
                m_state = FollowerState.Static;

            // add speed constraint, time constraint, and death controles
            float atractToPlayerSpeed = System.Math.Min(AttractionSpeed * DeltaTime, (m_player.transform.position - transform.position).magnitude);
            Vector3 directionToPlayer = (m_player.transform.position - transform.position).normalized;

            m_lerpByTime += DeltaTime;
            AttractionSpeed += DeltaTime * 25;

            // interpolate direction by time
            m_lerpByTime = Mathf.Clamp01(m_lerpByTime);
            // The weight grows with time, so after about one second the travel direction equals
            // the direction to the player.
            m_repulseDirectop = Vector3.Lerp(m_repulseDirectop, directionToPlayer, m_lerpByTime).normalized;

            transform.position += m_repulseDirectop * atractToPlayerSpeed;
        }
        if (m_state == FollowerState.Repulsed)
        {
            AttractionSpeed += DeltaTime;
            // normalized times magnitude is the direction vector itself, so a longer direction
            // pushes faster; the speed also grows by 1 per second.
            transform.position += (m_repulseDirectop.normalized * m_repulseDirectop.magnitude * DeltaTime * AttractionSpeed);
        }
    }

    public void SetRepulse(Vector3 direction, Player player)
    {
        m_player = player;
        m_repulseDirectop = direction;
        StartCoroutine(RepulseRoutine());
    }

    private IEnumerator RepulseRoutine()
    {
        m_state = FollowerState.Repulsed;
        if (ScaleTime)
            yield return new WaitForSeconds(0.2f);
        else
            yield return new WaitForSecondsRealtime(0.2f);
        m_state = FollowerState.Attracted;
    }

    // Collectible base collid function
    public virtual void OnCollid(Player player)
    {
        // Pickups during the repulse phase are ignored.
        if (m_state != FollowerState.Repulsed)
        {
            PoolManager.instance.GetObject(FeedbackRecoted, gameObject.transform.position, gameObject.transform.rotation);
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            Visual.SetActive(false);
            Destroy(gameObject);
        }
    }

    public virtual void OnPowerUpCollid(BasePowerUP powerup)
    { }

    public virtual void SetAttracked(Player player)
    {
        m_state = FollowerState.Attracted;
        m_player = player;
    }
}
