// Stand-in for the ArrayPrefs utility: bools and int/float arrays kept in PlayerPrefs under the key
// itself (arrays as comma-joined strings, bools as 0/1), so PlayerPrefs.HasKey sees them.
using System.Globalization;
using UnityEngine;

public static class ArrayPrefs
{
	public static void SetBool (string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBool (string key)
	{
		return PlayerPrefs.GetInt(key, 0) == 1;
	}

	public static void SetIntArray (string key, int[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++) parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, string.Join(",", parts));
	}

	/// <summary>
	/// Empty when the key was never set.
	/// </summary>
	public static int[] GetIntArray (string key)
	{
		string[] parts = Split(key);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++) values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
		return values;
	}

	public static void SetFloatArray (string key, float[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++) parts[i] = values[i].ToString("R", CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, string.Join(",", parts));
	}

	public static float[] GetFloatArray (string key)
	{
		string[] parts = Split(key);
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++) values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		return values;
	}

	static string[] Split (string key)
	{
		string text = PlayerPrefs.GetString(key, "");
		return (text.Length == 0) ? new string[0] : text.Split(',');
	}
}
