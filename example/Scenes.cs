using UnityEngine;

/// <summary>
/// Scenes are not written: when the game loads a level, the host puts into it the few scene objects
/// the scripts look up there, as blank placeholders (markers, panels), and the controllers the
/// scene would hold. Everything else comes from the game's own code and Resources.
/// </summary>
public static partial class Scenes
{
	public static void Attach()
	{
		Host.LevelLoaded -= Populate;
		Host.LevelLoaded += Populate;
	}

	/// <summary>Put in the levels' screens too (the start sets it; tests that build a screen themselves
	/// leave it off). The arenas, the tutorial and the multiplayer screens are always put in.</summary>
	public static bool Screens;

	public static void Populate(int level)
	{
		if (level == 2 || level == 3 || (level >= 12 && level <= 18)) Battle(level);
		if (level == 2) Tutorial();
		if (level == 5) Multiplayer();
		if (!Screens) return;
		if (level == 1) MainMenu();
		if (level == 4) Arcade();
		if (level == 6) { MissionGrid(); Shop(false); }
		if (level == 7 || level == 10) Shop(true);
		if (level == 8) StoryMap(Campaign.CurrentMissionIndex);
		if (level == 9) Home();
		if (level == 11) SurvivalMap();
	}

	/// <summary>A blank object, optionally tagged, under a parent.</summary>
	public static GameObject Blank(string name, GameObject parent = null, string tag = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Blank(name, parent).AddComponent<T>();
	}

	/// <summary>A label with the game's font (the game reads label.font.name when it localizes).</summary>
	public static UILabel Label(string name, GameObject parent = null)
	{
		UILabel label = Add<UILabel>(name, parent);
		label.font = ((GameObject)Resources.Load("Fonts/Default")).GetComponent<UIFont>();
		return label;
	}

	/// <summary>A mark (a lock, a check), hidden until the game shows it, as a label that says what its icon would.</summary>
	public static GameObject Mark(string name, GameObject parent, string text)
	{
		UILabel label = Label(name, parent);
		label.text = text;
		label.gameObject.SetActive(false);
		return label.gameObject;
	}

	/// <summary>A button with its collider whose UIButtonEvent sends fn(param) to target on each click.</summary>
	public static GameObject Button(string name, GameObject parent, GameObject target, string fn, int param = 0)
	{
		return Button(Blank(name, parent), target, fn, param);
	}

	/// <summary>Makes b such a button; with no target it sends to itself.</summary>
	public static GameObject Button(GameObject b, GameObject target, string fn, int param = 0)
	{
		b.AddComponent<BoxCollider>();
		UIButtonEvent e = b.AddComponent<UIButtonEvent>();
		e.trigger = UIButtonEvent.Trigger.OnClick;
		e.ButtonFrequency = 0f;
		e.targets = new[] { new TargetObject { target = target ?? b, functionName = fn, param = param } };
		return b;
	}

	/// <summary>An arena: the start markers, the main camera and the battle HUD. The BluetoothPlayer
	/// that single player touches too is kept on the Game Manager.</summary>
	public static void Battle(int level)
	{
		Blank("P1Start", null, "P1Start").transform.position = new Vector3(-2f, 0f, 0f);
		Blank("P2Start", null, "P2Start").transform.position = new Vector3(2f, 0f, 0f);
		Blank("Main Camera", null, "MainCamera").AddComponent<Camera>();
		GameObject hud = (GameObject)Object.Instantiate(Resources.Load("Controllers/Battle Controller"));
		hud.name = "Battle Controller";
	}
}
