/*
 * Holds one Encyclopedia per language and serves as a single shared instance that turns text keys
 * into the player's language. Awake keeps only one tagged copy, picks a code from the saved
 * preference or the device language, and selects the matching Encyclopedia. GetTranslationFor
 * looks a key up in the current language, then English, then French, and formats any parameters
 * into the result. GetEncyclopedia matches codes case-insensitively and substitutes a device-based
 * code when a language is absent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TranslationBase : MonoBehaviour
{
    public static TranslationBase Instance
    {
        get
        {
            // When no instance has registered yet, a copy of the prefab stored under Resources is
            // instantiated and kept.
            if (m_instance == null)
            {
                m_instance = Instantiate(Resources.Load<TranslationBase>("TranslationBase/TranslationBase"));
            }
            return m_instance;
        }
    }
    private static TranslationBase m_instance;
    [SerializeField, HideInInspector]
    public List<Encyclopedia> Encyclopedias;
    [HideInInspector]
    public Encyclopedia current;

    [HideInInspector]
    public Encyclopedia previous;

    public string FilePath;

    public string[] LangageUsed = { "FR", "EN", "IT", "SP", "GE", "CH", "JP", "RU", "PT" };


    public void Awake()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("LocalisationPrefab");
        // More than one object tagged LocalisationPrefab means another copy already exists, so
        // this one destroys itself before registering.
        if (gos.Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        // The instance is set before ChangeLangage because LanguageCode may read Instance, which
        // would otherwise instantiate a second copy.
        m_instance = this;
        ChangeLangage(TranslationBase.LanguageCode().ToUpper());
        // On startup there is no earlier language, so previous is made equal to current instead of
        // keeping the value ChangeLangage left.
        previous = current;

    }

    public static string LanguageCode()
    {

        // A saved choice is used only if it matches an entry of LangageUsed exactly, since
        // Contains compares case-sensitively; otherwise the device language decides.
        string language = PlayerPrefs.GetString("Language", string.Empty);

        if (!string.IsNullOrEmpty(language) && Instance.LangageUsed.Contains(language))
        {
            return language;
        }

        // Returned codes mix upper and lower case, so callers uppercase them as Awake does or
        // compare case-insensitively; codes such as ZH-CN or KO are not in LangageUsed and go
        // through GetEncyclopedia's substitution unless an Encyclopedia with that code exists.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French:
                return "fr";

            case SystemLanguage.English:
                return "en";
            case SystemLanguage.Italian:
                return "it";

            case SystemLanguage.Spanish:
                return "sp";

            case SystemLanguage.German:
                return "GE";

            case SystemLanguage.ChineseSimplified:
                return "ZH-CN";
            case SystemLanguage.ChineseTraditional:
                return "ZH-TW";

            case SystemLanguage.Japanese:
                return "JP";

            case SystemLanguage.Korean:
                return "KO";

            case SystemLanguage.Portuguese:
                return "PT";

            case SystemLanguage.Arabic:
                return "AR";

            case SystemLanguage.Russian:
                return "RU";

            case SystemLanguage.Turkish:
                return "TR";

            default:
                return "en";
        }

    }
    public void NotifyLabelLangageChanged()
    {
    }
    public void ChangeLangage(string extention)
    {
        // The language being replaced is kept in previous before the new one is looked up.
        previous = current;
        current = GetEncyclopedia(extention);
        NotifyLabelLangageChanged();
    }

    public string GetTranslationFor(string txtToTranslate, params string[] parameters)
    {
        // The key is looked up without surrounding spaces, carriage returns or line feeds.
        txtToTranslate = txtToTranslate.Trim(new char[] { '\r', ' ', '\n' });

        string txtTranslate = GetTradInBase(current, txtToTranslate, parameters);
        // A result equal to the key or empty counts as missing, so English is tried next and then
        // French; if French also misses, that last result is returned, which may be the key
        // itself.
        if (txtTranslate == txtToTranslate || string.IsNullOrEmpty(txtTranslate))
        {
            Encyclopedia eng = GetEncyclopedia("EN");
            txtTranslate = GetTradInBase(eng, txtToTranslate, parameters);
        }

        if (txtTranslate == txtToTranslate || string.IsNullOrEmpty(txtTranslate))
        {
            Encyclopedia fr = GetEncyclopedia("FR");
            txtTranslate = GetTradInBase(fr, txtToTranslate, parameters);
        }

        return txtTranslate;
    }

    private string GetTradInBase(Encyclopedia lang, string txtToTranslate, params string[] parameters)
    {
        string txtTranslate = lang.GetTranslationFor(txtToTranslate);
        // parameters is null only when a caller passes null explicitly; calling with no parameters
        // gives an empty array, which still goes through string.Format.
        if(parameters == null)
        {
            return txtTranslate;
        }
        
        // A text whose placeholders don't match the arguments, for example "{1}" with a single
        // parameter, makes string.Format throw FormatException, and the unformatted text is
        // returned instead.
        try
        {
            return string.Format(txtTranslate, parameters);
        }
        catch(System.FormatException)
        {
            return txtTranslate;
        }
    }

    public Encyclopedia GetEncyclopedia(string lang, bool forceLanguage = false)
    {
        foreach (Encyclopedia e in Encyclopedias)
        {
            if (string.Compare(lang, e.Langage, true) == 0) //égalité au cas pres des cas pres
            {
                return e;
            }
        }

        // With forceLanguage the caller gets null for an absent language rather than a substitute.
        if (forceLanguage) return null;

        // A missing English entry logs an error and returns the first Encyclopedia in the list.
        if (string.Compare(lang, "EN", true) == 0)
        {
            Debug.LogError("Translation must have an English Version");
            return Encyclopedias[0];
        }

        // Any other absent language is retried with FR on a French device and EN otherwise.
        return GetEncyclopedia(GetLangExtension());
    }

    string GetLangExtension()
    {
        if (Application.systemLanguage == SystemLanguage.French)
        {
            return "FR";
        }

        return "EN";

    }

    public void AddEncyclopedia(string extention)
    {
        Encyclopedias.Add(new Encyclopedia(extention));
    }
    /// <summary>
    /// The rename is applied to every language so page names stay aligned across Encyclopedias.
    /// </summary>
    public void RenamePage(string oldName, string pageName)
    {
        foreach (Encyclopedia e in Encyclopedias)
        {
            e.RenamePage(oldName, pageName);
        }
    }

    public void CheckValidity()
    {
        // A null or empty list is rebuilt with one new Encyclopedia per code in LangageUsed; a
        // non-empty list is left as it is.
        if (Encyclopedias == null || Encyclopedias.Count == 0)
        {
            Encyclopedias = new List<Encyclopedia>();


            foreach (var lang in LangageUsed)
            {
                AddEncyclopedia(lang);
            }
        }
    }
}
