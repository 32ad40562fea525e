/*
 * Fills the attached popup list with Localization's known languages, selects the current language,
 * and sets Localization.language whenever the selection changes.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// With no known languages, the authored items stay as they are, but the change handler is
		// still registered.
		if (Localization.knownLanguages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add( Localization.knownLanguages[i] );
			mList.value = Localization.language;
		}

		EventDelegate.Add(mList.onChange, OnChange);
	}

	void OnChange () { Localization.language = UIPopupList.current.value; }
}
