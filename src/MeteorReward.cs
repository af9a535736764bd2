/// <summary>
/// Serializable, so Unity stores and edits these threshold, fuel and gold values inline.
/// </summary>
[System.Serializable]
public class MeteorReward
{
    public float Treshold;

    // Ammount of fuel reward
    public float Fuel;
    public int Gold;
}
