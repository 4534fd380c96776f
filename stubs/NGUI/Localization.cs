// Stand-in for NGUI 2.x Localization: the language text of the game, from the Resources text asset
// "Other/<language>" (lines "key = value"; blank lines and lines starting with // are skipped).
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	/// <summary>
	/// The Localization in the scene, or a new one kept across level loads.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = (Localization)FindObjectOfType(typeof(Localization));
			}
			if (mInstance == null)
			{
				GameObject go = new GameObject("Localization");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<Localization>();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Setting another language loads its text and sends OnLocalize(this) to every active object.
	/// </summary>
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			mDictionary.Clear();

			TextAsset asset = Resources.Load("Other/" + value, typeof(TextAsset)) as TextAsset;
			if (asset != null) Load(asset.text);
			else Debug.LogWarning("Localization: no text for language " + value);

			NGUITools.Broadcast("OnLocalize", this);
		}
	}

	void Load (string text)
	{
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;

			int eq = line.IndexOf('=');
			if (eq < 0) continue;

			// A literal \n in a value is a line break.
			string key = line.Substring(0, eq).Trim();
			mDictionary[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// The text for key, or key itself when the language has none.
	/// </summary>
	public string Get (string key)
	{
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}

	void OnDestroy ()
	{
		if (mInstance == this) mInstance = null;
	}
}
