/*
 * Applies the saved sound setting to FMOD: every event is muted while sound is switched off.
 * The setting is the one NotificationManager keeps ("sound.enabled", on unless saved off).
 */
using FMODUnity;

public static class AudioSaveManager
{
    public static void LoadAudioPreferences()
    {
        RuntimeManager.MuteAllEvents(!NotificationManager.SoundEnabled);
    }
}
