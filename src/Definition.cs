/// <summary>
/// Holds one glossary entry: a lookup key, the translation to display, an optional description, a
/// date and a flag against overwriting by custom translations. Entries sort by key only, with a
/// culture-sensitive string comparison.
/// </summary>
[System.Serializable]
public class Definition : System.IComparable<Definition>
{
    /// <summary>
    /// clef unique, parent d'une définition. Utilisée pour la recherhce et la localisation dans l'encyclopédie
    /// </summary>
    public string Key;

    /// <summary>
    /// La traduction à afficher
    /// </summary>
    public string Trad;

    /// <summary>
    /// La description eventuelle
    /// </summary>
    public string Description;

    /// <summary>
    /// la date le plus récente de cet élément dans le document
    /// </summary>
    public System.DateTime Date;

    /// <summary>
    /// empêche l'écrasement par les traductions perso
    /// </summary>
    public bool forceChange;

    public Definition()
    {
        // The placeholders make an entry that was never filled in show "not set" rather than null.
        Key = "not set";
        Trad = "not set";
        Description = "not set";
    }

    public Definition(string clef, string trad, string desc, string date)
    {
        Key = clef;
        Trad = trad;
        Description = desc;
        System.DateTime.TryParse(date, out Date);
    }

    public int CompareTo(Definition other)
    {
        // This entry's Key must not be null, or the comparison throws.
        return Key.CompareTo(other.Key); ;
    }
}
