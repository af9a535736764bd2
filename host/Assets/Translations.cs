/*
 * Builds the TranslationBase prefab as a registered resource: one Encyclopedia with a single
 * "Game" page per entry of Languages, then each line of the embedded tsv is split on tabs and its
 * key is added to every page that has a matching column.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityStandIn;

namespace Host.Assets
{
    /// <summary>
    /// The TranslationBase prefab: one Encyclopedia per language, filled from translations.tsv
    /// (a key, then the English and the French text, separated by tabs).
    /// </summary>
    public static class Translations
    {
        /// <summary>
        /// Column order of translations.tsv after the key: language i reads column i + 1.
        /// </summary>
        public static readonly string[] Languages = { "EN", "FR" };

        public static void Register()
        {
            Engine.RegisterResource("TranslationBase/TranslationBase", () => Build.Prefab<TranslationBase>("TranslationBase", Fill).gameObject);
        }

        static void Fill(TranslationBase translation)
        {
            translation.gameObject.tag = "LocalisationPrefab";
            // Only the languages in Languages get an encyclopedia.
            translation.LangageUsed = new[] { "FR", "EN", "IT", "SP", "GE", "CH", "JP", "RU", "PT" };
            translation.Encyclopedias = new List<Encyclopedia>();
            var pages = new List<EncyclopediaPages>();
            foreach (string language in Languages)
            {
                var encyclopedia = new Encyclopedia(language);
                var page = new EncyclopediaPages("Game");
                encyclopedia.Pages.Add(page);
                // Pages stay in the order of Languages, so the fill loop reaches a language's page
                // by its index.
                pages.Add(page);
                translation.Encyclopedias.Add(encyclopedia);
            }
            foreach (string line in Lines())
            {
                string[] cells = line.Split('\t');
                // A short line skips the missing languages: "Play\tJouer" fills EN only.
                for (int i = 0; i < Languages.Length && i + 1 < cells.Length; i++)
                    pages[i].Add(new Definition(cells[0], cells[i + 1], string.Empty, string.Empty));
            }
        }

        static IEnumerable<string> Lines()
        {
            // Lazy: the stream is read while Fill enumerates and closes when that loop ends.
            using (Stream stream = typeof(Translations).Assembly.GetManifestResourceStream("Host.translations.tsv"))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    if (line.Length > 0 && !line.StartsWith("#"))
                        yield return line;
            }
        }
    }
}
