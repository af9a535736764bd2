using UnityEngine;

namespace Host.Scenes
{
    /// <summary>
    /// The game over report's death reason labels (endless and daily panels): translated texts, since
    /// the report also writes a translation key into them (the first-run tip "TUTO_UPGRADE").
    /// </summary>
    public static class GameOverTexts
    {
        public static void Preset(GameOverView view)
        {
            view.DeathReason = Build.Child<TranslatedText>("DeathReason", view.transform);
            view.DeathReason_Daily = Build.Child<TranslatedText>("DeathReason_Daily", view.transform);
        }
    }
}
