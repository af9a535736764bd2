using UnityEngine;
using UnityEngine.UI;
using Host.Assets;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// What the options panel holds beside its version and debug items: the language flags' root
    /// (named apart from the debug "FlagRoot" that Awake hides by name, so that Initialise can mark
    /// the chosen language before it hides the flags) and the delete-save button behind its glass.
    /// </summary>
    public static class OptionPanel
    {
        public static void Fill(OptionUICanvas options)
        {
            options.FlagRoot.name = "Flags";

            var deleteSave = Child<OptionDeleteSaveButton>("OptionDeleteSaveButton", options.Panel.transform, d =>
            {
                d.popupPrefab = UIPrefabs.PopupPrefab();
                d.GlassBreak = Fx("GlassBreak");
            }, true);
            Build.Add<Image>(deleteSave.gameObject);
            ButtonOn(deleteSave.gameObject, deleteSave.OnClic);
        }
    }
}
