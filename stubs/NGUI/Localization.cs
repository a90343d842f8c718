// Stands in for NGUI's Localization: the languages of NGUI's own text table and the one chosen,
// kept in PlayerPrefs. The game's texts come from its TextManager; no NGUI table ships, so
// knownLanguages stays null until one is given.
using UnityEngine;

public static class Localization
{
	public static string[] knownLanguages;

	public static string language
	{
		get { return PlayerPrefs.GetString("Language", "English"); }
		set { PlayerPrefs.SetString("Language", value); }
	}
}
