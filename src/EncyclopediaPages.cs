/*
 * Holds a named page of Definition entries and looks them up by linear search, returning the first
 * match. Duplicate keys or texts therefore resolve to the earliest added entry.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class EncyclopediaPages
{
    public string PageName;
    public List<Definition> Translation;
    private int m_deleteCount;

    public int tryToDelete
    {
        get
        {
            return m_deleteCount;
        }
        set
        {
            m_deleteCount = value;
        }
    }

    public EncyclopediaPages(string name)
    {
        PageName = name;
        Translation = new List<Definition>();
    }

    public void Add(Definition newDef)
    {
        Translation.Add(newDef);
    }

    public Definition GetDefinitionFromKey(string key)
    {
        foreach(var def in Translation)
        {
            if (def.Key.CompareTo(key) ==0 )
            {
                return def;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the input unchanged when no key matches, unlike GetDefinitionFromKey, which returns
    /// null.
    /// </summary>
    public string GetTranslationFor(string txtToTranslate)
    {
        foreach(var def in Translation)
        {
            if(def.Key == txtToTranslate)
            {
                return def.Trad;
            }
        }
        return txtToTranslate;
    }

    /// <summary>
    /// Reverse lookup from translated text to key; also returns the input when nothing matches.
    /// </summary>
    public string GetKeyFromText(string translatedTxt)
    {
        foreach (var def in Translation)
        {
            if (def.Trad == translatedTxt)
            {
                return def.Key;
            }
        }
        return translatedTxt;
    }


}
