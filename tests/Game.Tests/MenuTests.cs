using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static List<string> log;

	static void Start()
	{
		World.Fresh();
		log = new List<string>();
		World.Boot();
		Host.Log = s => log.Add(s);
	}

	static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		return Scenes.Blank(name, parent, null, active);
	}

	/// <summary>A label as the scene holds it: with its font.</summary>
	static UILabel Label(string name, GameObject parent = null)
	{
		UILabel l = Go(name, parent).AddComponent<UILabel>();
		l.font = ((GameObject)Resources.Load("Fonts/Default")).GetComponent<UIFont>();
		return l;
	}

	/// <summary>A button whose UIButtonEvent sends fn(param) to target on a click.</summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string fn, int param = 0)
	{
		GameObject b = Go(name, parent);
		b.AddComponent<BoxCollider>();
		UIButtonEvent e = b.AddComponent<UIButtonEvent>();
		e.trigger = UIButtonEvent.Trigger.OnClick;
		e.ButtonFrequency = 0f;
		e.targets = new[] { new TargetObject { target = target, functionName = fn, param = param } };
		return b;
	}

	static void Settle()
	{
		Host.RunUntil(() => !Game.Manager.isFading && !Game.Manager.isLoading, 30f);
	}

	static MainMenuController menu;
	static Dictionary<string, GameObject> btn;

	static void MainMenu()
	{
		GameObject root = Go("Main Menu", null, false);
		menu = root.AddComponent<MainMenuController>();
		menu.mainUI = Go("Main", root);
		menu.optionsUI = Go("Options", root);
		menu.versionLabel = Label("Version", menu.optionsUI);
		menu.versionText = "1.0";
		menu.col = Go("Blocker", root).AddComponent<BoxCollider>();
		menu.col.enabled = false;
		menu.FreeOresBtn = Button("Free Ores", menu.mainUI, root, "FreeOres");
		btn = new Dictionary<string, GameObject>();
		foreach (string fn in new[] { "OnArcade", "OnSurvival", "OnMulti", "OnShop", "OnStory", "OnHome", "OnOptions", "MoreGames", "Support", "Privacy" })
			btn[fn] = Button(fn, menu.mainUI, root, fn);
		btn["OnBack"] = Button("OnBack", menu.optionsUI, root, "OnBack");
		menu.buttons = new[] { btn["OnArcade"].GetComponent<BoxCollider>(), btn["OnMulti"].GetComponent<BoxCollider>() };
		menu.widgets = new UIWidget[] { Go("Arcade Icon", btn["OnArcade"]).AddComponent<UISprite>() };
		root.SetActive(true);
		Host.Frame();
	}

	[Fact]
	public void MainMenuOptionsAndBack()
	{
		Start();
		MainMenu();
		Assert.False(menu.optionsUI.activeSelf);
		Assert.False(menu.FreeOresBtn.activeSelf);
		Assert.Equal("GP1.0", menu.versionLabel.text);

		Game.Manager.DisplayVersion = false;
		Host.Tap(btn["OnOptions"]);
		Host.RunSeconds(0.3f);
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

		TapAndSettle(btn["OnBack"]);
		Assert.True(menu.mainUI.activeSelf);
		Assert.False(menu.optionsUI.activeSelf);
		Assert.False(Game.Manager.DisplayVersion);

		Host.Tap(btn["MoreGames"]);
		Host.Tap(btn["Support"]);
		Host.Tap(btn["Privacy"]);
		Assert.Contains("AppEvent: BTN_MOREAPPS", log);
		Assert.Contains("AppEvent: BTN_CSSUPPORT", log);
		Assert.Equal("http://www.studio-site.example/privacy.html", Host.OpenedURL);
	}

	[Theory]
	[InlineData("OnArcade", 4, GameModes.Arcade, "BTN_ARCADE")]
	[InlineData("OnSurvival", 11, GameModes.Survival, "BTN_SURVIVAL")]
	[InlineData("OnMulti", 5, GameModes.Multiplayer, "BTN_MULTIPLAYER")]
	[InlineData("OnShop", 7, null, "BTN_UPGRADES")]
	[InlineData("OnStory", 6, GameModes.Story, "BTN_STORY")]
	[InlineData("OnHome", 9, null, "BTN_MECHANIC")]
	public void MainMenuModeButtonLoadsItsLevel(string fn, int level, GameModes? mode, string appEvent)
	{
		Start();
		Campaign.Manager.Missions[0].Nodes[0].Finished = true;
		Game.Mode = GameModes.Local;
		MainMenu();
		Host.Tap(btn[fn]);
		Assert.True(Host.RunUntil(() => Application.loadedLevel == level && !Game.Manager.isLoading && !Game.Manager.isFading, 30f));
		Assert.Equal(mode ?? GameModes.Local, Game.Mode);
		Assert.Contains("AppEvent: " + appEvent, log);
	}

	static ArcadeController arcade;
	static CharacterSelectController chars;
	static StageSelect stages;
	static GameObject enemyBtn, levelBack, charGo, lockBtn, unlockBtn, cancelBtn, stageBtn, stageGo, readyGo;

	/// <summary>Level 4 as the scene holds it: the arcade controller and its five panels.</summary>
	static void Arcade(bool shop = false)
	{
		World.Load(4);
		if (shop)
		{
			GameObject s = Go("Shop", null, false);
			ShopController sc = s.AddComponent<ShopController>();
			sc.CoinsUI = Go("Coins", s, false);
			sc.AliensUI = Go("Aliens", s, false);
			sc.AliensUI.AddComponent<AlienBuyController>();
			s.SetActive(true);
		}
		GameObject root = Go("Arcade", null, false);
		arcade = root.AddComponent<ArcadeController>();
		arcade.charName = Label("Enemy Name", root);
		arcade.charPortrait = Go("Enemy Portrait", root);
		arcade.EnemySelector = Go("Enemy Select", root);
		enemyBtn = Button("Enemy 2", arcade.EnemySelector, root, "OnEnemySelect", 2);

		arcade.LevelSelector = Go("Level Select", root, false);
		ArcadeLevelGenerator gen = arcade.LevelSelector.AddComponent<ArcadeLevelGenerator>();
		gen.gridPanel = Go("Panel", arcade.LevelSelector).AddComponent<UIPanel>();
		gen.gridParent = Go("Grid", gen.gridPanel.gameObject).AddComponent<UIGrid>().transform;
		GameObject item = gen.gridItem = Button("Level Item", Go("Templates", root, false), null, "OnLevelSelect");
		item.GetComponent<UIButtonEvent>().targets[0].target = item;
		item.AddComponent<UIDragObject>();
		item.AddComponent<ArcadeLevelController>().Label = Label("Label", item);
		levelBack = Button("Back", arcade.LevelSelector, root, "OnLevelBack");

		arcade.CharacterSelector = Go("Character Select", root, false);
		chars = arcade.CharacterSelector.AddComponent<CharacterSelectController>();
		foreach (string f in new[] { "Name", "Health", "Level", "Attack", "Defense", "Break" })
			foreach (string pl in new[] { "P1", "P2" })
				typeof(CharacterSelectController).GetField(pl + f).SetValue(chars, Label(pl + " " + f, arcade.CharacterSelector));
		chars.P1Fade = Go("P1 Fade", arcade.CharacterSelector).AddComponent<TweenColor>();
		chars.P1SlideIn = Go("P1 Slide", arcade.CharacterSelector).AddComponent<TweenPosition>();
		chars.P2Fade = Go("P2 Fade", arcade.CharacterSelector).AddComponent<TweenColor>();
		chars.P2SlideIn = Go("P2 Slide", arcade.CharacterSelector).AddComponent<TweenPosition>();
		chars.PopupUI = Go("Locked Popup", arcade.CharacterSelector);
		lockBtn = Button("Lock 6", arcade.CharacterSelector, arcade.CharacterSelector, "OnLocked");
		unlockBtn = Button("Unlock", chars.PopupUI, arcade.CharacterSelector, "OnUnlock");
		cancelBtn = Button("Cancel", chars.PopupUI, arcade.CharacterSelector, "OnCancel");
		charGo = Button("Go", arcade.CharacterSelector, root, "OnCharacterGo");

		arcade.StageSelector = Go("Stage Select", root, false);
		stages = arcade.StageSelector.AddComponent<StageSelect>();
		stages.StageName = Label("Stage Name", arcade.StageSelector);
		stages.StagePortrait = Go("Stage Portrait", arcade.StageSelector).AddComponent<UISprite>();
		stages.Fade = Go("Fade", arcade.StageSelector).AddComponent<TweenColor>();
		stages.SlideIn = Go("Slide", arcade.StageSelector).AddComponent<TweenPosition>();
		stageBtn = Button("Arena 2", arcade.StageSelector, arcade.StageSelector, "OnStageSelect", 1);
		stageGo = Button("Go", arcade.StageSelector, root, "OnReadyGo");

		arcade.ReadyGO = Go("Ready", root, false);
		readyGo = Button("Go", arcade.ReadyGO, root, "OnStageGo");
		root.SetActive(true);
		Host.Frame();
	}

	static GameObject Level(int n)
	{
		return arcade.LevelSelector.GetComponent<ArcadeLevelGenerator>().gridParent.Find("Level " + n.ToString("000")).gameObject;
	}

	static void TapAndSettle(GameObject b)
	{
		Host.Tap(b);
		Settle();
	}

	[Fact]
	public void ArcadeFromEnemySelectToTheArena()
	{
		Start();
		Character.Manager.Characters[2].ArcadeLevel = 3;
		Arcade();
		TapAndSettle(enemyBtn);
		Assert.Equal(2, Game.P2Index);
		Assert.Equal("Japan Mech", arcade.charName.text);
		Assert.False(arcade.EnemySelector.activeSelf);
		Assert.Equal("Level 3", Level(3).GetComponent<ArcadeLevelController>().Label.text);
		TapAndSettle(Level(3));
		Assert.Equal(3, Game.Manager.P2.Level);
		Assert.True(arcade.CharacterSelector.activeSelf);

		Assert.Equal(5, Game.P1Index);
		Assert.Equal("Britain Mech", chars.P1Name.text);
		Assert.Equal(Character.Manager.Characters[5].Defense.ToString(), chars.P1Defense.text);
		Assert.Equal("[7ba006]Level[-] 3", chars.P2Level.text);

		TapAndSettle(charGo);
		Assert.True(arcade.StageSelector.activeSelf);
		Assert.Equal("Arena 1", Game.BattleArena.Name);
		TapAndSettle(stageBtn);
		Assert.Equal("Arena 2", stages.StageName.text);
		Assert.Equal("Arena 2 Portrait", stages.StagePortrait.spriteName);
		TapAndSettle(stageGo);
		Assert.True(arcade.ReadyGO.activeSelf);
		Host.Tap(readyGo);
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 12 && !Game.Manager.isLoading, 30f));
		Assert.Same(Character.Manager.Characters[5], Game.Manager.P1);
		Assert.Equal(3, Game.Manager.P2.Level);
		Assert.Equal(12, Game.BattleArena.levelIndex);
	}

	[Fact]
	public void MainMenuLockedUntilTheFirstNodeIsFinished()
	{
		Start();
		MainMenu();
		Assert.False(btn["OnArcade"].GetComponent<BoxCollider>().enabled);
		Assert.False(btn["OnMulti"].GetComponent<BoxCollider>().enabled);
		Assert.True(btn["OnStory"].GetComponent<BoxCollider>().enabled);
		Assert.Equal(Color.gray, menu.widgets[0].color);

		Start();
		Campaign.Manager.Missions[0].Nodes[0].Finished = true;
		MainMenu();
		Assert.True(btn["OnArcade"].GetComponent<BoxCollider>().enabled);
		Assert.Equal(Color.white, menu.widgets[0].color);
	}

	static void Escape()
	{
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Settle();
	}

	[Fact]
	public void BackKeyFollowsTheVisiblePanel()
	{
		Start();
		MainMenu();
		TapAndSettle(btn["OnOptions"]);
		Escape();
		Assert.True(menu.mainUI.activeSelf);
		Assert.False(Host.QuitRequested);
		Escape();
		Assert.True(Host.QuitRequested);

		Start();
		Arcade(true);
		TapAndSettle(enemyBtn);
		TapAndSettle(Level(1));
		TapAndSettle(charGo);
		TapAndSettle(stageGo);
		// Escape waits while the shop's aliens panel is open, and while a fade runs.
		GameObject aliens = ((ShopController)Object.FindObjectOfType(typeof(ShopController))).AliensUI;
		aliens.SetActive(true);
		Escape();
		Assert.True(arcade.ReadyGO.activeSelf);
		aliens.SetActive(false);
		GameObject[] panels = { arcade.StageSelector, arcade.CharacterSelector, arcade.LevelSelector, arcade.EnemySelector };
		foreach (GameObject panel in panels)
		{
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
		Arcade();
		TapAndSettle(enemyBtn);
		Transform grid = Level(12).transform.parent;
		Assert.Equal(12, grid.childCount);

		Character.Manager.Characters[2].ArcadeLevel = 2;
		TapAndSettle(levelBack);
		TapAndSettle(enemyBtn);
		Assert.Equal(2, grid.childCount);
	}

	[Fact]
	public void LockedAlienOpensThePopupAndUnlockGoesToTheUnlockShop()
	{
		Start();
		Arcade();
		TapAndSettle(enemyBtn);
		TapAndSettle(Level(1));
		Assert.False(chars.PopupUI.activeSelf);
		Host.Tap(lockBtn);
		Assert.True(chars.PopupUI.activeSelf);
		Host.Tap(cancelBtn);
		Assert.False(chars.PopupUI.activeSelf);
		Host.Tap(lockBtn);
		Host.Tap(unlockBtn);
		Assert.False(chars.PopupUI.activeSelf);
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 10, 30f));
	}
}
