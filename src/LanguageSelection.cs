/*
 * Fills the popup list on this object with the known languages, selects the current one, and makes
 * every later pick set the interface language.
 */
using UnityEngine;

/// <summary>
/// This isn't a required script, but it's useful when you have a language selection in your interface.
/// This script will automatically populate the sibling UIPopupList with a list of the known languages.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// Without known languages, the list keeps whatever items it already has.
		if (Localization.knownLanguages != null)
		{
			// Clear the list
			mList.items.Clear();

			// Add all known languages
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			// Set the current language
			mList.value = Localization.language;
		}

		// The handler is registered after the initial value is set, so that assignment can't reach
		// OnChange.
		EventDelegate.Add(mList.onChange, OnChange);
	}

	void OnChange ()
	{
		Localization.language = UIPopupList.current.value;
	}
}
