/*
 * What killed the player; each name makes the GO_NAME_00n keys of the game-over text.
 */
public enum KillReason
{
    ASTEROID,
    BIGMOB,
    LASER,
    MOB,
    MOBMOVE,
    SPACE
}
