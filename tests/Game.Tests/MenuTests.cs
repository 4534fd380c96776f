/*
 * Drives the main menu and the arcade screens through taps, Escape presses and slider messages,
 * then checks the shown panels, the game mode, the chosen fighters and the logged app events. Each
 * test begins with Start, which rebuilds the world, decides whether the first story node is
 * finished, boots, captures the log and taps the title away. Tap and Escape wait through Settle
 * until no fade or load is running, so each assertion sees the screen after its transition.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Static state for the current test, reset by Start (log, menu) and by EnterArcade (arcade).
	/// </summary>
	static List<string> log;
	static MainMenuController menu;
	static ArcadeController arcade;

	/// <summary>Boots with the menus in their levels (Scenes.Screens), the first story node finished or not, and taps the title away.</summary>
	static void Start(bool unlocked = false)
	{
		World.Fresh();
		Scenes.Screens = true;
		// Set before World.Boot so the menu reads it when it builds. False leaves Survival and
		// Multiplayer locked.
		Campaign.Manager.Missions[0].Nodes[0].Finished = unlocked;
		log = new List<string>();
		World.Boot();
		// Assigned after Boot, so only messages logged after the boot reach the list.
		Host.Log = s => log.Add(s);
		menu = (MainMenuController)Object.FindObjectOfType(typeof(MainMenuController));
		Tap("Start");
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		// GameObject.Find returns only active objects, so a hidden panel's button fails here with
		// its name.
		Assert.True(go != null, name + " is not shown");
		return go;
	}

	static void Settle()
	{
		// The RunUntil result is ignored, so a timeout only surfaces in the assertion that
		// follows.
		Host.RunUntil(() => !Game.Manager.isFading && !Game.Manager.isLoading, 30f);
	}

	static void Tap(string name)
	{
		Host.Tap(Find(name));
		Settle();
	}

	static void Escape()
	{
		Host.PressKey(KeyCode.Escape);
		// One frame lets the key press be handled before Settle starts to wait.
		Host.Frame();
		Settle();
	}

	/// <summary>The main menu's Arcade button, then level 4's screens.</summary>
	static void EnterArcade()
	{
		Host.Tap(Find("Arcade"));
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 4 && !Game.Manager.isLoading && !Game.Manager.isFading, 30f));
		arcade = (ArcadeController)Object.FindObjectOfType(typeof(ArcadeController));
	}

	[Fact]
	public void MainMenuOptionsAndBack()
	{
		Start();
		Assert.False(menu.optionsUI.activeSelf);
		Assert.False(menu.FreeOresBtn.activeSelf);
		Assert.Equal("GP1.0", menu.versionLabel.text);

		Game.Manager.DisplayVersion = false;
		Host.Tap(Find("Options"));
		Host.RunSeconds(0.3f);
		// DisplayVersion stays false while the fade to the options panel runs, and turns true only
		// once the panel is shown.
		Assert.False(Game.Manager.DisplayVersion);
		Settle();
		Host.RunSeconds(0.2f);
		Assert.True(Game.Manager.DisplayVersion);
		Assert.True(menu.optionsUI.activeSelf);
		Assert.False(menu.mainUI.activeSelf);

		// The sliders send their value to the menu.
		menu.SendMessage("OnMusicUpdate", 0.25f, SendMessageOptions.RequireReceiver);
		menu.SendMessage("OnSoundUpdate", 0.5f, SendMessageOptions.RequireReceiver);
		Assert.Equal(0.25f, Audio.Manager.musicVolume);
		Assert.Equal(0.5f, Audio.Manager.soundVolume);

		Tap("Back");
		Assert.True(menu.mainUI.activeSelf);
		Assert.False(menu.optionsUI.activeSelf);
		Assert.False(Game.Manager.DisplayVersion);

		Tap("More Games");
		Tap("Support");
		Tap("Privacy");
		Assert.Contains("AppEvent: BTN_MOREAPPS", log);
		Assert.Contains("AppEvent: BTN_CSSUPPORT", log);
		Assert.Equal("http://www.studio-site.example/privacy.html", Host.OpenedURL);
	}

	[Theory]
	[InlineData("Arcade", 4, GameModes.Arcade, "BTN_ARCADE")]
	[InlineData("Survival", 11, GameModes.Survival, "BTN_SURVIVAL")]
	[InlineData("Multiplayer", 5, GameModes.Multiplayer, "BTN_MULTIPLAYER")]
	[InlineData("Shop", 7, null, "BTN_UPGRADES")]
	[InlineData("Story", 6, GameModes.Story, "BTN_STORY")]
	[InlineData("Home", 9, null, "BTN_MECHANIC")]
	public void MainMenuModeButtonLoadsItsLevel(string button, int level, GameModes? mode, string appEvent)
	{
		// Unlocked, because the Survival and Multiplayer buttons are disabled until the first node
		// is finished.
		Start(true);
		Game.Mode = GameModes.Local;
		Host.Tap(Find(button));
		Assert.True(Host.RunUntil(() => Application.loadedLevel == level && !Game.Manager.isLoading && !Game.Manager.isFading, 30f));
		// A null mode, for Shop and Home, means the button leaves Game.Mode as it was.
		Assert.Equal(mode ?? GameModes.Local, Game.Mode);
		Assert.Contains("AppEvent: " + appEvent, log);
	}

	[Fact]
	public void ArcadeFromEnemySelectToTheArena()
	{
		Start();
		// The enemy's ArcadeLevel sets how many level buttons appear. Buttons are named with three
		// digits ("Level 003") and labelled without padding ("Level 3").
		Character.Manager.Characters[2].ArcadeLevel = 3;
		EnterArcade();
		Tap("Japan Mech");
		Assert.Equal(2, Game.P2Index);
		Assert.Equal("Japan Mech", arcade.charName.text);
		Assert.False(arcade.EnemySelector.activeSelf);
		Assert.Equal("Level 3", Find("Level 003").GetComponent<ArcadeLevelController>().Label.text);
		Tap("Level 003");
		Assert.Equal(3, Game.Manager.P2.Level);
		Assert.True(arcade.CharacterSelector.activeSelf);

		CharacterSelectController chars = arcade.CharacterSelector.GetComponent<CharacterSelectController>();
		// With no pick yet, character select starts on fighter index 5.
		Assert.Equal(5, Game.P1Index);
		Assert.Equal("Britain Mech", chars.P1Name.text);
		Assert.Equal(Character.Manager.Characters[5].Defense.ToString(), chars.P1Defense.text);
		Assert.Equal("[7ba006]Level[-] 3", chars.P2Level.text);

		Tap("Go");
		Assert.True(arcade.StageSelector.activeSelf);
		Assert.Equal("Arena 1", Game.BattleArena.Name);
		Tap("Arena 2");
		StageSelect stages = arcade.StageSelector.GetComponent<StageSelect>();
		Assert.Equal("Arena 2", stages.StageName.text);
		Assert.Equal("Arena 2 Portrait", stages.StagePortrait.spriteName);
		// Each screen has its own "Go" button, and Find picks whichever one is shown at the time.
		Tap("Go");
		Assert.True(arcade.ReadyGO.activeSelf);
		Host.Tap(Find("Go"));
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 12 && !Game.Manager.isLoading, 30f));
		Assert.Same(Character.Manager.Characters[5], Game.Manager.P1);
		Assert.Equal(3, Game.Manager.P2.Level);
		// Choosing "Arena 2" loads level 12.
		Assert.Equal(12, Game.BattleArena.levelIndex);
	}

	[Fact]
	public void MainMenuLockedUntilTheFirstNodeIsFinished()
	{
		Start();
		Assert.False(Find("Survival").GetComponent<BoxCollider>().enabled);
		Assert.False(Find("Multiplayer").GetComponent<BoxCollider>().enabled);
		Assert.True(Find("Story").GetComponent<BoxCollider>().enabled);
		Assert.Equal(Color.gray, menu.widgets[0].color);

		Start(true);
		Assert.True(Find("Survival").GetComponent<BoxCollider>().enabled);
		Assert.Equal(Color.white, menu.widgets[0].color);
	}

	[Fact]
	public void BackKeyFollowsTheVisiblePanel()
	{
		Start();
		Tap("Options");
		Escape();
		Assert.True(menu.mainUI.activeSelf);
		Assert.False(Host.QuitRequested);
		Escape();
		Assert.True(Host.QuitRequested);

		Start();
		EnterArcade();
		Tap("Japan Mech");
		Tap("Level 001");
		Tap("Go");
		Tap("Go");
		// Escape waits while the shop's aliens panel is open, and while a fade runs.
		GameObject aliens = ((ShopController)Object.FindObjectOfType(typeof(ShopController))).AliensUI;
		aliens.SetActive(true);
		Escape();
		Assert.True(arcade.ReadyGO.activeSelf);
		aliens.SetActive(false);
		GameObject[] panels = { arcade.StageSelector, arcade.CharacterSelector, arcade.LevelSelector, arcade.EnemySelector };
		foreach (GameObject panel in panels)
		{
			// In each step the second Escape arrives while the first one's fade is still running
			// and is ignored, so each step goes back exactly one panel.
			Host.PressKey(KeyCode.Escape);
			Host.Frame();
			Host.PressKey(KeyCode.Escape);
			Host.Frame();
			Settle();
			Assert.True(panel.activeSelf, panel.name);
		}
		Escape();
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 1, 30f));
	}

	[Fact]
	public void LevelGridFollowsTheEnemysArcadeLevel()
	{
		Start();
		Character.Manager.Characters[2].ArcadeLevel = 12;
		EnterArcade();
		Tap("Japan Mech");
		Transform grid = Find("Level 012").transform.parent;
		// The grid holds one button per ArcadeLevel, and it is rebuilt with 2 when the enemy is
		// picked again.
		Assert.Equal(12, grid.childCount);

		Character.Manager.Characters[2].ArcadeLevel = 2;
		Tap("Back");
		Tap("Japan Mech");
		Assert.Equal(2, grid.childCount);
	}

	[Fact]
	public void LockedAlienOpensThePopupAndUnlockGoesToTheUnlockShop()
	{
		Start();
		EnterArcade();
		Tap("Japan Mech");
		Tap("Level 001");
		GameObject popup = arcade.CharacterSelector.GetComponent<CharacterSelectController>().PopupUI;
		Assert.False(popup.activeSelf);
		Tap("Alien Brute");
		Assert.True(popup.activeSelf);
		Tap("Cancel");
		Assert.False(popup.activeSelf);
		Tap("Alien Brute");
		Host.Tap(Find("Unlock"));
		// Unlock closes the popup and loads level 10.
		Assert.False(popup.activeSelf);
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 10, 30f));
	}
}
