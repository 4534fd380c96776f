using UnityEngine;

/// <summary>
/// Very simple script that when placed alongside an UILabel will auto-translate it.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Localize")]
public class UILocalize : MonoBehaviour
{
	public string key;

	string mLanguage;
	bool mStarted = false;

	/// <summary>
	/// Re-translates only when the language differs from the one recorded at the last Localize
	/// call.
	/// </summary>
	void OnLocalize (Localization loc) { if (mLanguage != loc.currentLanguage) Localize(); }
	/// <summary>
	/// Skipped before Start, so the first translation happens once in Start; re-enabling catches
	/// language changes made while disabled.
	/// </summary>
	void OnEnable () { if (mStarted && Localization.instance != null) Localize(); }
	void Start ()
	{
		mStarted = true;
		if (Localization.instance != null) Localize();
	}

	public void Localize ()
	{
		Localization loc = Localization.instance;
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
		UISprite sp = w as UISprite;

		// If no localization key has been specified, use the label's text as the key
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;

		// If we still don't have a key, use the widget's name as the key
		string text = string.IsNullOrEmpty(key) ? loc.Get(w.name) : loc.Get(key);

		if (lbl != null)
		{
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

			if (input != null && input.label == lbl)
			{
				// A label owned by an input field gets the translation as the input's default text
				// rather than its text.
				input.defaultText = text;
			}
			else
			{
				lbl.text = text;
			}
		}
		else if (sp != null)
		{
			sp.spriteName = text;
			sp.MakePixelPerfect();
		}
		// Recording the language also stops later calls from reusing the already translated label
		// text as the key.
		mLanguage = loc.currentLanguage;
	}
}
