/*
 * Fills a Text label with the TextManager translation of a stored key, optionally in upper case,
 * on Start and again whenever Reload is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslationLabelScript : MonoBehaviour 
{
	public Text Label;
	public string ContentTranslationText;
	public bool UpperCase;

	void Start () 
	{
		SetContentTranslationText(this.ContentTranslationText, UpperCase);
	}

	public void Reload() 
	{
		SetContentTranslationText(this.ContentTranslationText, UpperCase);
	}

	public void SetContentTranslationText(string vrpContentTranslation, bool vrpUpperCase)
	{
		// Only the key is stored; the upper-case flag passed here is not kept, so Reload uses the
		// UpperCase field.
		this.ContentTranslationText = vrpContentTranslation;
		Label.text = this.GetTextFromTranslations(vrpContentTranslation, vrpUpperCase);
	}

	public string GetTextFromTranslations(string vrpTranslationLabel, bool vrpUpperCase = false)
	{
		TextManager tm = (TextManager) SceneLoader.GetParams ("keyTextManager");
		string tmpV = tm.Get (vrpTranslationLabel);

		if (vrpUpperCase)
			return tmpV.ToUpper();
		
		return tmpV;
	}
}
