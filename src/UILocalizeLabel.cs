using UnityEngine;

/// <summary>
/// This script, when added to a widget that is a label (UILabel)
/// will use it to display localized values by specifying the localization key.
/// </summary>

[AddComponentMenu("NGUI/NorviVia/Interaction/Localize Label")]
[RequireComponent(typeof(UIWidget))]
public class UILocalizeLabel : MonoBehaviour
{
	public string key;

	private string mLanguage;
	
	void OnLocalize (Localization loc)
	{
		// mLanguage caches the last applied language, so repeat calls for the same language do
		// nothing.
		if (mLanguage != loc.currentLanguage)
		{
			UIWidget w = GetComponent<UIWidget>();
			// Only a UILabel can be localized; any other widget makes this handler return without
			// effect.
			UILabel lbl = w as UILabel;

			if (!lbl)
				return;

			// Automatically set the key if not set already
			if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key))
				if (lbl != null) key = lbl.text;

			// With no key set, the widget's GameObject name is used as the lookup key.
			string value = string.IsNullOrEmpty(key) ? loc.Get(w.name) : loc.Get(key);
			Debug.Log("Localized value: " + value);
			string font = loc.Get("Font");
			Debug.Log("Localized font: " + font);

			// Get returning the key itself means no entry, so the current font stays.
			if (font != "Font" && lbl.font != null && lbl.font.name != font)
			    lbl.font = (Resources.Load("Fonts/" + font) as GameObject).GetComponent<UIFont>();
			
			// When the lookup returns the key itself, the label text is left unchanged.
			if (value != key)
				lbl.text = value;

			mLanguage = loc.currentLanguage;
		}
	}
	
	void OnEnable ()
	{
		if (Localization.instance != null)
		{
			OnLocalize(Localization.instance);
		}
	}
}
