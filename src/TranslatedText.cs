/*
 * Unity UI Text that treats assigned strings as translation keys. It looks them up in
 * TranslationBase when that instance exists and falls back to the raw string otherwise.
 */
using UnityEngine;

public class TranslatedText : UnityEngine.UI.Text {
    public string Key;
    
    public override string text {
        get { return base.text;}
        set {
            if (TranslationBase.Instance != null)
                base.text = TranslationBase.Instance.GetTranslationFor(value);
            else
                base.text = value;
        }
    }

    /// <summary>
    /// Runs only in play mode, so the editor keeps showing the authored key.
    /// </summary>
    protected override void Start()
    {
        if(Application.isPlaying && TranslationBase.Instance != null)
            text = TranslationBase.Instance.GetTranslationFor(text);
    }

    /// <summary>
    /// Writes base.text directly so the formatted result is not looked up again. Without
    /// TranslationBase, the key is shown unformatted.
    /// </summary>
    public void SetTextParameter(string key, params string[] parameters)
    {
        if (TranslationBase.Instance != null)
            base.text = string.Format(TranslationBase.Instance.GetTranslationFor(key), parameters);
        else
            base.text = key;
    }

	void Update()
	{

	}


}
