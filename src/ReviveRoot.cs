/*
 * Shows a revive token on the player while the character has revives left, and handles using it.
 * FirstJump spends one revive if the token is available. GetFullBonus and GetFuelBonus look up
 * fuel by level in FuelPerLevel; GetFuelBonus also freezes time briefly and scatters the fuel-gain
 * followers. PlayReviveAnimation freezes time, plays the sparkle on unscaled time and calls
 * player.OnRevive after 1.25 real seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReviveRoot : MonoBehaviour
{
    public SpriteRenderer Visual;
    public GameObject FuelGain;
    public List<float> FuelPerLevel;
    [HideInInspector]
    public bool CanRevive;
    private Animator m_animator;

    public void LoadCharac(Player player)
    {
        CanRevive = player.Charac.CurrentRevive > 0;
        Visual.gameObject.SetActive(CanRevive);
    }

    public void OnConsume()
    {
        CanRevive = false;
    }

    public void FirstJump(Player player)
    {
        if (CanRevive)
        {
            player.Charac.Addrevive(-1);
        }
    }

    public void Update()
    {
        if (CanRevive)
        {
            // Keeps the token upright whatever the parent's rotation while it is shown.
            transform.rotation = Quaternion.identity;
        }
    }

    public float GetFullBonus(Player player)
    {
        if (!CanRevive)
        {
            return 0;
        }
        int level = (int)player.Charac.GetReviveLevel();
        // The level is truncated to an index, so FuelPerLevel needs an entry for every level the
        // character can reach.
        return FuelPerLevel[level];
    }

    public float GetFuelBonus(float level, Player player)
    {
        TimeManager.instance.SetTimeScale(0, 1.5F);
        TimeManager.instance.SetUnscaleTimeScale(0, 1.5F);
        FuelGain.SetActive(true);
        CollectibleFollower[] followers = FuelGain.GetComponentsInChildren<CollectibleFollower>();
        foreach (CollectibleFollower f in followers)
        {
            // Followers must ignore time scale because it has just been set to 0.
            f.ScaleTime = false;
            Vector3 dir = new Vector3((Random.value - 0.5F), Random.value - 0.5F, 0).normalized;
            f.SetRepulse(dir, player);
            Destroy(f.gameObject, 0.5F);
        }
        int intLevel = (int)level;
        Visual.gameObject.SetActive(false);
        return FuelPerLevel[intLevel];
    }

    public void PlayReviveAnimation(Player player)
    {
        TimeManager.instance.SetTimeScale(0, 2F);
        m_animator = GetComponent<Animator>();
        // An unscaled update mode lets the animation play while the time scale is 0.
        m_animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        m_animator.SetTrigger("Sparkle");
        StartCoroutine(ReviveRoutine(player));
    }

    IEnumerator ReviveRoutine(Player player)
    {
        yield return new WaitForSecondsRealtime(1.25F);
        player.OnRevive();
        Visual.gameObject.SetActive(false);
    }
}
