/*
 * The cash machine bonus: in endless mode, a held cash machine is shown as a visual trailing the
 * player. FirstJump spends one for the run, raising the gold multiplier to the level's value and
 * showing the BONUS_CASH pop-up; without one the multiplier stays 1. DestroyVisual hides the
 * visual when the player dies.
 */
using UnityEngine;

public class CashMachine : MonoBehaviour
{
    public Vector3 Offset = new Vector3(0, -2, 0);
    public GameObject Visual;

    [HideInInspector]
    public float Multiplicator = 1.0f;

    private Player m_player;
    private bool m_isActive = false;
    private float m_nextLocalTimer;
    private Vector3 m_localOffset = Vector3.zero;

    public void LoadCharac(Player player, LevelState state)
    {
        m_isActive = (state == LevelState.Endless);
        m_player = player;
        Multiplicator = 1.0f;
        Visual.SetActive(player.Charac.CurrentCashMachin > 0 && m_isActive);
    }

    public void FirstJump(Player player)
    {
        m_player = player;
        if (player.Charac.CurrentCashMachin > 0 && m_isActive)
        {
            // Read before spending it: GetCurrentCash gives 1 once no machine is left.
            Multiplicator = player.Charac.GetCurrentCash();
            Visual.transform.SetParent(null);
            Offset.y *= -1;
            player.Charac.AddCashMachin(-1);
            player.OnConsumeItem(ItemConsumeType.BONUS_CASH);
        }
        else
        {
            Visual.SetActive(false);
        }
    }

    public void DestroyVisual()
    {
        Visual.SetActive(false);
    }

    public void Update()
    {
        if (m_player == null)
            return;

        m_nextLocalTimer -= Time.deltaTime;
        if (m_nextLocalTimer < 0)
        {
            m_nextLocalTimer = 0.5f;
            m_localOffset = new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0) * 0.75f;
        }
        Visual.transform.position = Vector3.Lerp(Visual.transform.position, m_player.transform.position + Offset + m_localOffset, 0.1f);
    }
}
