/*
 * Lets an active power-up touch a collectible: the power-up hands itself to the collectible it meets.
 */
public interface IPowerUpCllider
{
    void OnPowerUpCollid(BasePowerUP powerup);
}
