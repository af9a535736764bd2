/*
 * The camera modes that CameraRoot.SetTarget takes and CameraTrigger holds: follow the player, go to
 * a target, or stay fixed. Player is the default.
 */
public enum CameraTriggerType
{
    Player,
    Target,
    Fix
}
