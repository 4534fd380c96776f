// Stands in for the Unity engine API: Time, Debug, Input, Application, Screen, SystemInfo, PlayerPrefs,
// script attributes and the small enums the game uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
		Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
	}

	#region Attributes

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		/// <summary>
		/// Unity also offers a three-type constructor, but none exists here, so m_Type2 stays null.
		/// </summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	#endregion

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static int frameCount { get { return Engine.frameCount; } }
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }

		public static float timeScale
		{
			get { return Engine.timeScale; }
			set { Engine.timeScale = Mathf.Max(0f, value); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message); }
		/// <summary>
		/// The context argument is ignored here, as in the other overloads that take one; Unity
		/// uses it to highlight that object when the message is selected in the Editor console.
		/// </summary>
		public static void Log(object message, Object context) { Write(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogWarning(object message, Object context) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogError(object message, Object context) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }

		static void Write(object message)
		{
			if (Host.Log != null) Host.Log(message != null ? message.ToString() : "Null");
		}
	}

	public static class Input
	{
		public static bool multiTouchEnabled = true;

		public static bool GetKeyDown(KeyCode key) { return Engine.keysNow.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Host.DeviceModel; } }
		/// <summary>
		/// These are fixed values in this stub; Unity reports what the device's graphics hardware
		/// supports.
		/// </summary>
		public static int graphicsShaderLevel { get { return 30; } }
		public static bool supportsImageEffects { get { return true; } }
		// Unity gives -1 when the fill rate is unknown.
		public static int graphicsPixelFillrate { get { return -1; } }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;

		/// <summary>
		/// This is always true in this stub; Unity gives false in the Editor when it is not in play
		/// mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
		public static NetworkReachability internetReachability { get { return Host.InternetReachability; } }

		public static void LoadLevel(int index) { Engine.LoadLevel(index, null); }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.LoadLevel(index, op);
			return op;
		}

		/// <summary>
		/// Nothing is opened here, because the URL is only stored in Host.OpenedURL; Unity hands
		/// the URL to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedURL = url; }

		/// <summary>
		/// This only sets Host.QuitRequested; Unity closes the player and ignores the call in the
		/// Editor.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; }
	}

	// In memory; Save() writes Host.PrefsFile as "i|f|s <tab> key <tab> value" lines.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void Save()
		{
			if (string.IsNullOrEmpty(Host.PrefsFile)) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in values)
			{
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string text = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : p.Value.ToString();
				sb.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(Host.PrefsFile));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(Host.PrefsFile, sb.ToString());
		}

		internal static void Reload()
		{
			values.Clear();
			if (string.IsNullOrEmpty(Host.PrefsFile) || !File.Exists(Host.PrefsFile)) return;
			foreach (string line in File.ReadAllLines(Host.PrefsFile))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") values[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else values[key] = text;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
