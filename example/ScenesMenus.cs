/*
 * Builds the main menu, the arcade select screens and the world map from the Scenes helpers. Each
 * builder creates its root inactive, adds the controller, assigns the controller's fields and
 * buttons, and then activates the root. Buttons are named the way a player taps them and send the
 * same message as the scene's buttons would.
 */
using UnityEngine;

/// <summary>
/// Level 1's main menu (behind the title) and level 4's arcade select screens, each button named as
/// the player taps it and sending what the scene's would, and level 9's world map buttons.
/// </summary>
public static partial class Scenes
{
	public static MainMenuController MainMenu()
	{
		// Unity runs Awake and OnEnable only when the object becomes active, so every field is
		// assigned before SetActive(true) runs.
		GameObject root = Blank("Main Menu", null, null, false);
		MainMenuController menu = root.AddComponent<MainMenuController>();
		GameObject main = menu.mainUI = Blank("Main Panel", root);
		menu.optionsUI = Blank("Options Panel", root);
		menu.versionLabel = Label("Options Version", menu.optionsUI);
		menu.versionText = "1.0";
		menu.col = Add<BoxCollider>("Blocker", root);
		menu.col.enabled = false;
		// names and fns are matched by index, so "Multiplayer" sends OnMulti; both arrays must
		// stay the same length.
		string[] names = { "Story", "Arcade", "Survival", "Multiplayer", "Shop", "Home", "Options", "More Games", "Support", "Privacy" };
		string[] fns = { "OnStory", "OnArcade", "OnSurvival", "OnMulti", "OnShop", "OnHome", "OnOptions", "MoreGames", "Support", "Privacy" };
		for (int i = 0; i < names.Length; i++) Button(names[i], main, root, fns[i]);
		menu.FreeOresBtn = Button("Free Ores", main, root, "FreeOres");
		Button("Back", menu.optionsUI, root, "OnBack");
		// Survival and Multiplayer stay locked, their icons grey, until the first story node is finished.
		GameObject survival = main.transform.Find("Survival").gameObject, multi = main.transform.Find("Multiplayer").gameObject;
		// buttons and widgets are matched by index: 0 is Survival and 1 is Multiplayer.
		menu.buttons = new[] { survival.GetComponent<BoxCollider>(), multi.GetComponent<BoxCollider>() };
		menu.widgets = new UIWidget[] { Add<UISprite>("Icon", survival), Add<UISprite>("Icon", multi) };
		root.SetActive(true);
		return menu;
	}

	/// <summary>Level 4: the shop's panels (closed) and the arcade controller with its five screens.</summary>
	public static ArcadeController Arcade()
	{
		// Level 4 also gets a shop whose panels start closed.
		GameObject shop = Blank("Shop", null, null, false);
		ShopController sc = shop.AddComponent<ShopController>();
		sc.CoinsUI = Blank("Coins", shop, null, false);
		sc.AliensUI = Blank("Aliens", shop, null, false);
		sc.AliensUI.AddComponent<AlienBuyController>();
		shop.SetActive(true);

		GameObject root = Blank("Arcade Select", null, null, false);
		ArcadeController arcade = root.AddComponent<ArcadeController>();
		arcade.charName = Label("Enemy Name", root);
		arcade.charPortrait = Blank("Enemy Portrait", root);
		arcade.EnemySelector = Blank("Enemy Select", root);
		// One button per roster fighter, named after the fighter, which sends its roster index to
		// OnEnemySelect.
		for (int i = 0; i < Character.Manager.Characters.Count; i++)
			Button(Character.Manager.Characters[i].Name, arcade.EnemySelector, root, "OnEnemySelect", i);

		GameObject panel = arcade.LevelSelector = Blank("Level Select", root, null, false);
		ArcadeLevelGenerator gen = panel.AddComponent<ArcadeLevelGenerator>();
		gen.gridPanel = Add<UIPanel>("Panel", panel);
		gen.gridParent = Add<UIGrid>("Grid", gen.gridPanel.gameObject).transform;
		// The level item template lives under an inactive Templates object, so the template itself
		// is never shown.
		GameObject item = gen.gridItem = Button("Level Item", Blank("Templates", root, null, false), null, "OnLevelSelect");
		item.GetComponent<UIButtonEvent>().targets[0].target = item;
		item.AddComponent<UIDragObject>();
		item.AddComponent<ArcadeLevelController>().Label = Label("Label", item);
		Button("Back", panel, root, "OnLevelBack");

		panel = arcade.CharacterSelector = Blank("Character Select", root, null, false);
		CharacterSelect(panel);
		Button("Go", panel, root, "OnCharacterGo");

		panel = arcade.StageSelector = Blank("Stage Select", root, null, false);
		StageSelect ss = panel.AddComponent<StageSelect>();
		ss.StageName = Label("Stage Name", panel);
		ss.StagePortrait = Add<UISprite>("Stage Portrait", panel);
		ss.Fade = Add<TweenColor>("Stage Fade", panel);
		ss.SlideIn = Add<TweenPosition>("Stage Slide In", panel);
		// Stage buttons send to the panel's StageSelect, while Go sends to the arcade root.
		for (int i = 0; i < Arena.Manager.arenas.Length; i++)
			Button(Arena.Manager.arenas[i].Name, panel, panel, "OnStageSelect", i);
		Button("Go", panel, root, "OnReadyGo");

		arcade.ReadyGO = Blank("Ready", root, null, false);
		Button("Go", arcade.ReadyGO, root, "OnStageGo");
		root.SetActive(true);
		return arcade;
	}

	/// <summary>A character select panel: both sides' labels and tweens, the locked popup, a button per fighter.</summary>
	public static CharacterSelectController CharacterSelect(GameObject panel)
	{
		CharacterSelectController cs = panel.AddComponent<CharacterSelectController>();
		// Each prefix and stat pair, such as "P1" with "Name", must name a public field of
		// CharacterSelectController; that field gets a label named "P1 Name".
		foreach (string f in new[] { "Name", "Health", "Level", "Attack", "Defense", "Break" })
			foreach (string p in new[] { "P1", "P2" })
				typeof(CharacterSelectController).GetField(p + f).SetValue(cs, Label(p + " " + f, panel));
		cs.P1Fade = Add<TweenColor>("P1 Fade", panel); cs.P2Fade = Add<TweenColor>("P2 Fade", panel);
		cs.P1SlideIn = Add<TweenPosition>("P1 Slide In", panel); cs.P2SlideIn = Add<TweenPosition>("P2 Slide In", panel);
		cs.PopupUI = Blank("Locked Popup", panel);
		Button("Unlock", cs.PopupUI, panel, "OnUnlock");
		Button("Cancel", cs.PopupUI, panel, "OnCancel");
		// A fighter still locked opens the popup instead of being picked.
		for (int i = 0; i < Character.Manager.Characters.Count; i++)
			Button(Character.Manager.Characters[i].Name, panel, panel, Character.Manager.Characters[i].Unlocked ? "OnSelect" : "OnLocked", i);
		return cs;
	}

	/// <summary>Level 9: the world map's buttons.</summary>
	public static WorldMap Home()
	{
		GameObject root = Blank("World Map");
		WorldMap map = root.AddComponent<WorldMap>();
		// The message is "On" plus the button name, so Random sends OnRandom.
		foreach (string b in new[] { "Random", "Multi", "Shop", "Story", "Home", "Back" })
			Button(b, root, root, "On" + b);
		return map;
	}
}
