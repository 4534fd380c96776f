// Stand-in for the SecurePrefs utility (encrypted PlayerPrefs): here a plain layer over PlayerPrefs,
// sharing its keys. keys is the key table the game fills; nothing is encrypted with it.
using UnityEngine;

public static class SecurePrefs
{
	public static string[] keys = new string[0];

	public static bool HasKey (string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static int GetInt (string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public static void SetInt (string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static float GetFloat (string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat (string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}
}
