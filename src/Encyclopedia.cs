/*
 * Holds the glossary for one language as a list of named pages, and answers lookups by searching
 * the pages in list order. Translation and reverse lookup both treat a page that returns its input
 * unchanged as "not found". The first page whose answer differs wins, and the input comes back
 * untouched when no page matches. TryAddPage adds a page only when no page already has that name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
/// <summary>
/// structure générique contenant les données d'un language spécific
/// </summary>
[System.Serializable]
public class Encyclopedia
{
    /// <summary>
    /// langage utilisé dans cette structure
    /// </summary>
    public string Langage;

    /// <summary>
    /// les pages localisées
    /// </summary>
    public List<EncyclopediaPages> Pages;

    /// <summary>
    ///  Constructeur
    /// </summary>
    /// <param name="extention"></param>
    public Encyclopedia(string extention)
    {
        Langage = extention;
        Pages = new List<EncyclopediaPages>();
    }

    /// <summary>
    /// Retourne la traduction de la clef automatiquement dans la langue attribuée
    /// </summary>
    /// <param name="txtToTranslate"></param>
    /// <returns></returns>
    public string GetTranslationFor(string txtToTranslate)
    {
        foreach (EncyclopediaPages page in Pages)
        {
            string txt = page.GetTranslationFor(txtToTranslate);

            // A translation equal to its key cannot be told apart from a miss, so the search goes
            // on through the later pages and may end by returning the key itself.
            if (txt != txtToTranslate)
                return txt;
        }

        return txtToTranslate;
    }

    /// <summary>
    /// Retourne la clé correspondant au texte traduit
    ///
    /// NE PREND PAS EN COMPTE LES LANGUES : ACTUELLEMENT LE MOT CLE POURRAIT ETRE PLUSIEURS MOTS
    /// </summary>
    /// <param name="TranslatedTxt"></param>
    /// <returns></returns>
    public string GetKeyFromText(string TranslatedTxt)
    {
        foreach (EncyclopediaPages page in Pages)
        {
            string txt = page.GetKeyFromText(TranslatedTxt);

            if(txt != TranslatedTxt)
                return txt;
        }

        return TranslatedTxt;
    }

    /// <summary>
    /// retourner une page en fonction de son nom
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public EncyclopediaPages GetPage(string name)
    {
        foreach(EncyclopediaPages page in Pages)
        {
            // The match is exact and case-sensitive. With duplicate names the first page in list
            // order is returned, and null comes back when none matches.
            if (page.PageName == name)
                return page;
        }

        return null;
    }

    /// <summary>
    /// Rename a page by changing its value
    /// </summary>
    /// <param name=" oldName">old PageName</param>
    /// <param name="pageName">new PageName</param>
    public void RenamePage(string oldName, string pageName)
    {
        // Every page with the old name is renamed, not only the first. An unknown old name changes
        // nothing.
        foreach (EncyclopediaPages page in Pages)
        {
            if (page.PageName == oldName)
                page.PageName = pageName;
        }
    }

    /// <summary>
    /// Rajouter une page
    /// </summary>
    /// <param name="pageName"></param>
    /// <returns></returns>
    public EncyclopediaPages TryAddPage(string pageName)
    {
        // Example: calling TryAddPage("Menu") twice returns the same page object both times and
        // leaves one "Menu" entry in Pages.
        EncyclopediaPages result = GetPage(pageName);

        if (result != null)
            return result;

        result = new EncyclopediaPages(pageName);
        Pages.Add(result);

        return result;
    }
}
