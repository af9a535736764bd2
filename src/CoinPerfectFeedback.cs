/*
 * Plays the feedback for a perfect action. It notifies the challenge manager, triggers the UI and
 * particle effects, and bursts coins outward; the coins then move toward the player through
 * CollectibleFollower. Initialise must run first, since every coin reads its multiplier from
 * m_player.
 */
using UnityEngine;

public class CoinPerfectFeedback : MonoBehaviour
{
    public CollectibleFollower Coin;
    public Transform CoinSpawnPosition;
    public ParticleSystem[] PerfectParticleSystem;


    private Player m_player;
    private PlayerUIRoot m_playerUIRoot;

    public void Initialise(Player player, PlayerUIRoot playerUIRoot)
    {
        m_player = player;
        m_playerUIRoot = playerUIRoot;
    }

    public void PlayFeedback()
    {
        m_player.ChallengeManager.OnPerfect();

        m_playerUIRoot.PlayPerfect();
        for (int i = 0; i < PerfectParticleSystem.Length; i++)
            PerfectParticleSystem[i].Play(false);

        // Five coins with x in [-0.5, 0.5] and y in [0, 1] before normalising, so the burst fans
        // upward.
        for (int i = 0; i < 5; i++)
        {
            SpawnCoin(m_player, CoinSpawnPosition.position, new Vector3(Random.value - 0.5f, Random.value, 0).normalized);
        }
    }

    /// <summary>
    /// Uses a random direction in any quadrant, unlike the upward fan in PlayFeedback.
    /// </summary>
    public void SpawnCoin(Player player, Vector3 SpawnPosition)
    {
        Vector3 direction = (new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0)).normalized;
        SpawnCoin(player, SpawnPosition, direction);
    }

    public void SpawnCoin(Player player, Vector3 SpawnPosition, Vector3 direction)
    {
        // Spawns 2 units out along the direction. The coin value uses m_player's multiplier, while
        // the given player is the one the coin follows.
        CollectibleFollower follower = Instantiate(Coin, SpawnPosition + direction * 2, Quaternion.identity);
        follower.GetComponent<Coin>().Initialise(-1, -1, false, m_player.GetCoinMultiplicator);
        follower.SetRepulse(direction, player);
    }

}
