/*
 * Fills the translated text's "param" parameter with one of two names, picked with roughly even
 * odds on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeText : MonoBehaviour
{
    public TranslatedText LocalisedText;

    public void ChangeTextParams()
    {
        string toParam;

        if (Random.value > 0.5f)
            toParam = "Bill";
        else
            toParam = "Endive";

        LocalisedText.SetTextParameter("param", new string[1]{toParam});
    }
}
