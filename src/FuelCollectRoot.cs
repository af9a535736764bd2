/*
 * Draws the fuel gauge. Initialise hooks the tanker's callbacks and sizes the background, then
 * each callback resizes two fill bars to fuel divided by capacity. On a gain the red bar jumps to
 * the new height and the main bar tweens up to it. On a loss the main bar jumps down and the red
 * bar tweens after it, leaving a red lag strip. The last amount is kept so a drink can rescale
 * both bars.
 */
using UnityEngine;

public class FuelCollectRoot : MonoBehaviour {

    public GameObject Root;
    public Transform RootCenter;
    public RectTransform BG;
    public RectTransform FillImage;
    public RectTransform FillImageRed;
    public GameObject WarningRoot;

    private Player m_player;

    private float m_maxGaugeValue;
    private float m_fuelAmount;

    public void Initialise(Player player)
    {
        WarningRoot.SetActive(false);
        m_player = player;

        // Plain assignment replaces any earlier listener, so only one gauge receives each tanker
        // event.
        player.Tanker.OnCollectFuel = OnCollectFuel;
        player.Tanker.OnFuelChange = OnFuelConsume;
        player.Tanker.OnConsumeDrink = OnConsumeDrink;

        // Captured before BuildUI shrinks the background, so every rebuild scales from the full
        // default height.
        m_defaultSizeDelta = BG.sizeDelta;

        BuildUI();
    }

    private Vector2 m_defaultSizeDelta;

    /// <summary>
    /// Build UI depending on the fuel tanker upgrade of the player
    /// </summary>
    /// <param name="useDrink"></param>
    public void BuildUI(bool useDrink = false)
    {
        FillImageRed.sizeDelta = new Vector2(BG.sizeDelta.x, 0);
        FillImage.sizeDelta = new Vector2(BG.sizeDelta.x, 0);

        float count = m_player.Charac.FuelTankerPerLevel.Count;
        float fillCount = m_player.Charac.GetUpgradeLevel(UpgradeButtonType.FUEL_TANKER) + 1;
        if(m_player.Charac.CurrentFuelBonus>0 & useDrink)
        {
            fillCount += 0.5f;
        }

        // Example: with four entries in FuelTankerPerLevel, upgrade level 1 and a bonus drink,
        // fillCount is 2.5 and the background becomes 62.5% of its default height.
        BG.sizeDelta = new Vector2(BG.sizeDelta.x, (m_defaultSizeDelta.y * fillCount / count));
        m_maxGaugeValue = m_player.Tanker.MaxFuelCharge;
    }

    public void OnConsumeDrink()
    {
        BuildUI(true);
        // Both bars are set to the same height at once against the new background, so no lag strip
        // shows after the rebuild.
        FillImageRed.sizeDelta = new Vector2(BG.sizeDelta.x, (BG.sizeDelta.y * m_fuelAmount / m_maxGaugeValue));
        FillImage.sizeDelta = new Vector2(BG.sizeDelta.x, (BG.sizeDelta.y * m_fuelAmount / m_maxGaugeValue));
    }

    /// <summary>
    /// Set Initiale Data
    /// </summary>
    /// <param name="player"></param>
    public void SetData(Player player)
    {
        FuelTanker tanker = player.Tanker;
        m_maxGaugeValue = tanker.MaxFuelCharge;
        OnCollectFuel(tanker.CurrentFuelCharge);
    }

    /// <summary>
    /// Event When the player collect fuel
    /// </summary>
    /// <param name="fuelAmount"></param>
    public void OnCollectFuel(float fuelAmount)
    {
        FillImageRed.sizeDelta = new Vector2(BG.sizeDelta.x, (BG.sizeDelta.y * fuelAmount / m_maxGaugeValue));
        // Removing any running tween on the red bar stops it from pulling back toward an older,
        // lower height.
        Destroy(FillImageRed.GetComponent<TweenRectSize>());
        TweenRectSize.AddTween(FillImage.gameObject, FillImage.sizeDelta, FillImageRed.sizeDelta, 0.8f);
        m_fuelAmount = fuelAmount;
    }

    /// <summary>
    /// Event When the player lost fuel
    /// </summary>
    /// <param name="fuelAmount"></param>

    public void OnFuelConsume(float fuelAmount)
    {
        FillImage.sizeDelta = new Vector2(BG.sizeDelta.x, (BG.sizeDelta.y * fuelAmount / m_maxGaugeValue));
        // Same idea in reverse: a pending grow tween on the main bar would otherwise undo the
        // drop.
        Destroy(FillImage.GetComponent<TweenRectSize>());
        TweenRectSize.AddTween(FillImageRed.gameObject, FillImageRed.sizeDelta, FillImage.sizeDelta, 0.8f);

        m_fuelAmount = fuelAmount;

        if (fuelAmount <= 0 && !WarningRoot.activeInHierarchy)
        {
            WarningRoot.SetActive(true);
        }

        if(fuelAmount > 0 && WarningRoot.activeInHierarchy)
        {
            WarningRoot.SetActive(false);
        }
    }

}
