using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The start. It does the engine's part and no more: points the stand-in at Resources/, creates the
/// Game Manager from its resource, runs the frame loop, prints what the game logs and the labels it
/// shows, and turns typed lines into what the engine would deliver:
///   tap &lt;object&gt;   a tap on a named object (OnPress true/false, OnClick)
///   key &lt;KeyCode&gt;  a key press, e.g. key Escape
///   wait &lt;seconds&gt;  frames for that long
/// It ends when its input ends or the game quits. "--fight" plays a battle (Fight.cs), "--host"/"--join" a match (Match.cs).
/// </summary>
public static class Program
{
	static Dictionary<UILabel, string> shown = new Dictionary<UILabel, string>();
	static int level;
	static UISprite fade;
	static string fadeShown;
	static float fadeAlpha;

	public static int Main(string[] args)
	{
		List<string> rest = new List<string>(args);
		int p = rest.IndexOf("--prefs");
		string prefs = "player.prefs";
		if (p >= 0 && p + 1 < rest.Count) { prefs = rest[p + 1]; rest.RemoveRange(p, 2); }
		args = rest.ToArray();

		Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		Host.PrefsFile = Path.GetFullPath(prefs);
		Host.Reset();
		Host.Log = s => Console.WriteLine("log: " + s);
		Scenes.Attach();
		Scenes.Screens = true;

		Game game = Game.Manager;
		fade = game.FadeUI.GetComponent<UISprite>();
		Step();
		Console.WriteLine("Coins " + Game.Coins + ", Run " + Game.Run);
		while (game.isFading || game.isLoading || Application.loadedLevel != 1)
		{
			Step();
		}

		int result = 0;
		if (args.Length > 0 && args[0] == "--fight") result = Fight.Run(args);
		else if (args.Length > 0 && (args[0] == "--host" || args[0] == "--join")) result = Match.Run(args);
		else Play(Console.In);

		Host.Quit();
		Console.WriteLine("quit: Coins " + Game.Coins + ", Run " + (Game.Run + 1) + " saved");
		return result;
	}

	/// <summary>Reads the player's lines until the input ends or the game quits.</summary>
	static void Play(TextReader input)
	{
		string line;
		while (!Host.QuitRequested && (line = input.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, 2);
			string arg = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "tap":
					GameObject target = GameObject.Find(arg);
					if (target == null) { Console.WriteLine("nothing named " + arg + " is shown"); break; }
					Host.Tap(target);
					Step();
					break;
				case "key":
					Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					Step();
					break;
				case "wait":
					float seconds = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
					float until = Time.time + seconds;
					while (Time.time < until && !Host.QuitRequested) Step();
					break;
				case "":
					break;
				default:
					Console.WriteLine("unknown input: " + line);
					break;
			}
		}
	}

	/// <summary>One frame, then the fade screen's change, every shown label (under its parent's name) whose
	/// text changed, and an address the game opened.</summary>
	public static void Step()
	{
		Host.Frame();
		if (Host.OpenedURL != null) { Console.WriteLine("open " + Host.OpenedURL); Host.OpenedURL = null; }
		if (Application.loadedLevel != level) Console.WriteLine("level " + (level = Application.loadedLevel) + " loaded");
		if (fade)
		{
			float a = fade.color.a;
			string state = a >= 1f ? "dark" : a <= 0f ? "clear" : a < fadeAlpha ? "fading in" : "fading out";
			fadeAlpha = a;
			if (state != fadeShown) Console.WriteLine("(screen " + (fadeShown = state) + ")");
		}
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
		{
			string text;
			if (shown.TryGetValue(label, out text) && text == label.text) continue;
			shown[label] = label.text;
			Transform parent = label.transform.parent;
			if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("[" + (parent ? parent.name + "/" : "") + label.name + "] " + label.text);
		}
	}
}
