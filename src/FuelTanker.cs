/*
 * Holds the player's fuel level and capacity, clamps every change into zero..capacity and reports
 * it: losses through OnFuelChange, gains through OnCollectFuel. OnLoadCharac must run first to set
 * capacity, starting fuel and whether bonus drinks apply, which is endless mode only. A held drink
 * is shown as a visual trailing the player with a wandering jitter; Consume uses it once until
 * FirstJump resets it, refilling after two real-time seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FuelTanker : MonoBehaviour
{
    public Vector3 Offset = new Vector3(-0.5f,-2,0);

    public float MaxFuelCharge;
    public float CurrentFuelCharge;

    public CollectibleFollower BatteryFollower;

    [HideInInspector]
    public bool Safe = false;

    public delegate void FuelChangeAction(float fuelValue);
    public FuelChangeAction OnFuelChange;
    public FuelChangeAction OnCollectFuel;

    [Header("Visual")]
    public GameObject DrinkVisual;

    public Action OnConsumeDrink;

    private Vector3 m_localOffset = Vector3.zero;
    private float m_nextLocalTimer = 0;
    private Player m_player;

    public void Initialise()
    {
    }

    public void OnLoadCharac(Player player,LevelState state)
    {
        m_isActive = state == LevelState.Endless;
        m_player = player;
        MaxFuelCharge = player.Charac.GetFuelTankerCapacity();
        CurrentFuelCharge = player.Charac.GetFuelStart();

        if (player.Charac.CurrentFuelBonus > 0 && m_isActive)
        {
            DrinkVisual.SetActive(true);
        }
        else
        {
            DrinkVisual.SetActive(false);
        }
    }

    public void RemoveFuel(float amount)
    {
        CurrentFuelCharge = Math.Max(CurrentFuelCharge - amount, 0);
        // The delegate is invoked directly, so a listener must be assigned before fuel is first
        // removed.
        OnFuelChange(GetCurrentCharge());
    }

    public void AddFuel(float amount)
    {
        CurrentFuelCharge = Mathf.Min(CurrentFuelCharge + amount, MaxFuelCharge);
        // Likewise OnCollectFuel must have a listener before any fuel is added.
        OnCollectFuel(CurrentFuelCharge);
    }

    public void SetHyperjumpParameters()
    {
        CurrentFuelCharge = Mathf.Min(CurrentFuelCharge, MaxFuelCharge);
        Safe = false;
    }

    public void SpawnBattery(Player player, Vector3 SpawnPosition)
    {
        Vector3 direction = new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, 0);
        direction.Normalize();
        SpawnBattery(player, SpawnPosition, direction);
    }

    public void SpawnBattery(Player player,Vector3 SpawnPosition, Vector3 direction)
    {
        // Spawns two units out along the direction, then hands the direction and player to
        // SetRepulse.
        var follower = Instantiate(BatteryFollower, SpawnPosition + direction * 2f, Quaternion.identity);
        follower.SetRepulse(direction, player);
    }

    public void ModifyHyperJumpFuel(float fuelWon)
    {
    }

    //gets the current fuel charge
    public float GetCurrentCharge()
    {
        return CurrentFuelCharge;
    }

    public void FirstJump(Player player)
    {
        // Flips the trailing offset vertically, e.g. y -2 becomes 2; each further call flips it
        // again.
        Offset.y *= -1;
        m_player = player;
        // Unparented so the drink moves in world space and only Update's lerp makes it follow.
        DrinkVisual.transform.SetParent(null);
        if (player.Charac.CurrentFuelBonus > 0 && m_isActive)
        {
            DrinkVisual.SetActive(true);
            m_consume = false;
        }
        else
        {
            DrinkVisual.SetActive(false);
        }
    }

    private bool m_consume = false;
    private bool m_isActive = false;
    public bool Consume(Player player)
    {
        // m_consume blocks a second use until FirstJump clears it; m_isActive limits drinks to
        // endless mode.
        if (player.Charac.CurrentFuelBonus > 0 && !m_consume && m_isActive)
        {
            StartCoroutine(ConsumeDrinkVisual(player));
            // The gauge is enlarged immediately, while the fuel itself only arrives when the
            // coroutine finishes.
            OnConsumeDrink();
            m_consume = true;
            return true;
        }
        return false;
    }

    public void DestroyDrink()
    {
        DrinkVisual.SetActive(false);
    }

    private IEnumerator ConsumeDrinkVisual(Player player)
    {
        // A real-time wait, so the refill lands after two seconds even when timeScale is slowed or
        // zero.
        yield return new WaitForSecondsRealtime(2f);
        DrinkVisual.SetActive(false);
        AddFuel(player.Charac.GetBonusFuelLevel());
        // The bonus count is spent only after the refill has been added.
        player.Charac.AddFuelBonus(-1);
    }

    public void Update()
    {
        if (m_player == null)
            return;

        m_nextLocalTimer -= Time.deltaTime;
        if(m_nextLocalTimer < 0)
        {
            // Every half second a new jitter is picked, within ±0.375 on x and y (±0.5 times
            // 0.75).
            m_nextLocalTimer = 0.5f;
            m_localOffset = new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, 0) * 0.75f;
        }

        // Moves 7.8% of the remaining distance each frame, so the visual eases toward its target
        // at a frame-rate-dependent pace.
        DrinkVisual.transform.position = Vector3.Lerp(DrinkVisual.transform.position, m_player.transform.position + Offset + m_localOffset, 0.078f);
    }
}
