/*
 * Contact protocol between the player and the world: Player's trigger and collision handlers fetch
 * this from the other collider and hand it the player.
 */
public interface IJumperCollider
{
    void OnCollid(Player player);
}
