/*
 * The kind of run a level plays. Serialized in LevelControler.State and LocalSaveData.GameMode, so
 * NONE comes first and is the default.
 * Normal and Endless are one mode under two names: the scene "Endless" and every bonus check use
 * Endless, while LevelControler spawns the opening patterns for Normal, so they share one value.
 */
public enum LevelState
{
    NONE,
    Endless,
    Normal = Endless,
    DailyChallenge,
    Tuto,
    Debug
}
