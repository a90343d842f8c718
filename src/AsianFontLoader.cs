using System.Collections.Generic;
using UnityEngine;

/*
 * Loads the NGUI font of the current language when it is Chinese, Japanese or Korean (the game's
 * default fonts have no glyphs for them). Each font is loaded once, from Resources/Fonts/<language>.
 */
public class AsianFontLoader : MonoBehaviour
{
	private Dictionary<LocalizationLanguages, UIFont> loadedFonts = new Dictionary<LocalizationLanguages, UIFont>();

	/// <summary>
	/// The font for the current language, or null when the language needs no Asian font.
	/// </summary>
	public UIFont LoadCorrectAsianFont()
	{
		if (!TextManager.IsAsianLanguage())
		{
			return null;
		}

		LocalizationLanguages language = TextManager.currentLanguage;
		if (!loadedFonts.ContainsKey(language))
		{
			GameObject fontPrefab = (GameObject)Resources.Load("Fonts/" + language.ToString(), typeof(GameObject));
			loadedFonts[language] = fontPrefab != null ? fontPrefab.GetComponent<UIFont>() : null;
		}
		return loadedFonts[language];
	}
}
