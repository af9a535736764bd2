/*
 * What the player is doing; Player starts in OnStart (the default) and ends in Dead.
 */
public enum PlayerState
{
    OnStart,
    StartJump,
    Flying,
    Turning,
    Grappin,
    OnShip,
    HyperJump,
    HyperJumpAthmosphere,
    BumperWait,
    JustBump,
    MegaMeteor,
    Dead
}
