/*
 * Tests the shop scene (level 7) by driving its panels with taps and Escape presses on a host that
 * steps frames, then checking coins, item quantities, mission unlocks and popup text. Each test
 * calls Start first, which makes a fresh world whose prefs live in a temporary file, writes the
 * starting coins, captures log lines and opens the shop. Restart quits and boots again on that
 * same file, so saved values can be checked afterwards. OpenShop caches the panel buttons in
 * fields, so it must run again whenever level 7 is loaded anew.
 */
using System.Collections.Generic;
using System.IO;
using Muneris.VirtualStore;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop (level 7) with its screen as the start puts it in.
/// </summary>
public class ShopTests
{
	ShopController shop;
	GameObject categories, toStats, toMissions, toCoins, buyItem, buyPack, buyCoins;
	/// <summary>
	/// Collects each line passed to Host.Log after Start, so tests can check purchase messages.
	/// </summary>
	List<string> log = new List<string>();

	/// <summary>Fresh world whose prefs live in a file, so a restart can read them back.</summary>
	void Start(int coins)
	{
		World.Fresh();
		// GetTempFileName creates the file; deleting it keeps only a unique path, so no prefs file
		// exists yet when the world boots.
		Host.PrefsFile = Path.GetTempFileName();
		File.Delete(Host.PrefsFile);
		// The starting coins are written before World.Boot.
		SecurePrefs.SetInt("Coins", coins);
		Host.Log = s => log.Add(s);
		World.Boot();
		World.Load(7);
		OpenShop();
	}

	/// <summary>The app quits and starts again with the saved prefs.</summary>
	static void Restart()
	{
		Host.Quit();
		// The path is kept across World.Fresh and put back before Host.Reset and World.Boot, so
		// the second boot reads the prefs the first run saved.
		string file = Host.PrefsFile;
		World.Fresh();
		Host.PrefsFile = file;
		Host.Reset();
		World.Boot();
	}

	static void Tap(GameObject go)
	{
		Host.Tap(go);
		// A tap may start a fade; waiting up to 5 seconds for it to finish, then one more frame,
		// lets the shown panel settle before the caller checks it.
		Host.RunUntil(() => !Game.Manager.isFading, 5f);
		Host.Frame();
	}

	static void Back()
	{
		// The frame after the key press lets the press be handled before the fade wait.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Host.RunUntil(() => !Game.Manager.isFading, 5f);
		Host.Frame();
	}

	void OpenShop()
	{
		shop = Scenes.Shop(true);
		categories = shop.CategoriesUI;
		toStats = In(categories, "Stats");
		toMissions = In(categories, "Missions");
		toCoins = In(categories, "Coins");
		buyItem = In(shop.StatsUI, "Buy");
		buyPack = In(shop.MissionsUI, "Buy");
		buyCoins = In(shop.CoinsUI, "Buy");
		Host.Frame();
	}

	/// <summary>
	/// Transform.Find matches child names; a missing child makes .gameObject throw, failing the
	/// test at once.
	/// </summary>
	static GameObject In(GameObject panel, string name) { return panel.transform.Find(name).gameObject; }

	/// <summary>The text of the shown purchase popup, null when it is not shown.</summary>
	static string Result()
	{
		GameObject go = GameObject.Find("Purchase Result");
		// A Unity object tests false when missing or destroyed, so the null case needs no separate
		// check.
		return go ? go.transform.Find("Label").GetComponent<UILabel>().text : null;
	}

	T Panel<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	[Fact]
	public void ItemBoughtIsSavedAcrossARestart()
	{
		Start(1000);
		Tap(toStats);
		Assert.True(shop.StatsUI.activeSelf);
		Tap(In(shop.StatsUI, "Item 3"));
		StatBuyController stat = Panel<StatBuyController>(shop.StatsUI);
		Assert.Equal(new[] { "Item 3", "A shop item.", "100", "x0", "Item 3 Portrait" },
			new[] { stat.Name.text, stat.Desc.text, stat.Price.text, stat.Qty.text, stat.Pic.spriteName });
		Tap(buyItem);
		// 1000 minus the price of 100 shown above leaves 900.
		Assert.Equal(900, Game.Coins);
		Assert.Equal("x1", stat.Qty.text);
		Assert.Equal("900", stat.Coins.text);

		Restart();
		Assert.Equal(900, Game.Coins);
		// Only the bought item changes: index 3 is 1 after the restart while index 26 stays 0.
		Assert.Equal(1, Item.Manager.Items[3].Quantity);
		Assert.Equal(0, Item.Manager.Items[26].Quantity);
	}

	[Fact]
	public void MissionPackBoughtUnlocksItsMissionsAfterARestart()
	{
		Start(600);
		Tap(toMissions);
		MissionBuyController mission = Panel<MissionBuyController>(shop.MissionsUI);
		Assert.Equal("Mission Pack 4-7", mission.Name.text);
		Assert.True(buyPack.activeSelf);
		Tap(buyPack);
		// 600 down to 100 means the pack cost 500; the 499-coin test below is one short.
		Assert.Equal(100, Game.Coins);
		Assert.False(buyPack.activeSelf);

		Restart();
		Assert.Equal(100, Game.Coins);
		bool[] unlocked = System.Array.ConvertAll(Campaign.Manager.Missions, m => m.Unlocked);
		// The range 0..8 takes indices 0 to 7: all but the eighth mission are open.
		Assert.Equal(new[] { true, true, true, true, true, true, true, false }, unlocked[0..8]);
		World.Load(7);
		OpenShop();
		Tap(toMissions);
		Assert.False(buyPack.activeSelf);
		// Pack 12 is missions 8 to 16: shown while they are locked, unlocking them when bought.
		SecurePrefs.SetInt("Coins", Game.Coins = 1600);
		Tap(In(shop.MissionsUI, "Mission Pack 8-16"));
		Assert.True(buyPack.activeSelf);
		Tap(buyPack);
		Assert.Equal(100, Game.Coins);
		Assert.All(Campaign.Manager.Missions, m => Assert.True(m.Unlocked));
	}

	[Fact]
	public void CoinPurchaseIsAnsweredUnpaid()
	{
		Start(0);
		Tap(toCoins);
		Assert.True(shop.CoinsUI.activeSelf);
		Tap(In(shop.CoinsUI, "Coin Pack 1"));
		CoinsController coins = Panel<CoinsController>(shop.CoinsUI);
		Assert.Equal(new[] { "13,500", "$3.99", "coins_2.99" }, new[] { coins.name.text, coins.price.text, coins.portrait.spriteName });
		Tap(buyCoins);
		Assert.Contains(log, s => s.Contains("13500ores"));
		// With no payment the failure popup shows, the processing popup is gone and coins stay 0.
		Assert.Equal("PURCHASE FAILED, TAP TO CONTINUE", Result());
		Assert.Null(GameObject.Find("Processing"));
		Assert.Equal(0, Game.Coins);
	}

	[Fact]
	public void DeliveredProductMessageCreditsCoins()
	{
		Start(250);
		Game.Manager.GetComponent<AppEventCallbacks>().OnProductMessageReceive(new ProductMessage {
			Product = new Product { ProductType = ProductType.Consumable }, Quantity = 3600, Source = "shop" });
		// 250 held plus the 3600 delivered gives 3850, which the restart must read back.
		Assert.Equal(3850, Game.Coins);
		Assert.Equal("YOU GOT 3600 ORES ,TAP TO CONTINUE", Result());
		Restart();
		Assert.Equal(3850, Game.Coins);
	}

	[Fact]
	public void TooFewCoinsForAnItemOpensTheCoinsPanel()
	{
		Start(50);
		Tap(toStats);
		Tap(buyItem);
		Assert.Equal(50, Game.Coins);
		Assert.Equal(0, Item.Manager.Items[26].Quantity);
		// 50 coins is less than the item price of 100, so buying opens the coins panel instead.
		Assert.True(shop.CoinsUI.activeSelf);
		Assert.False(shop.StatsUI.activeSelf);
		Back();
		Assert.True(categories.activeSelf);
		// A second Back from the categories leaves the shop for level 1.
		Back();
		Host.RunUntil(() => Application.loadedLevel == 1 && !Game.Manager.isFading, 10f);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void TooFewCoinsForAPackShowsTheNoticeAndBackRestoresTheBackFunction()
	{
		Start(499);
		Tap(toMissions);
		Tap(buyPack);
		Assert.True(shop.NoticeUI.activeSelf);
		Assert.Equal(499, Game.Coins);
		Assert.False(Campaign.Manager.Missions[3].Unlocked);
		// Back closes the notice only; the next back leaves the missions panel.
		Back();
		Assert.False(shop.NoticeUI.activeSelf);
		Assert.True(shop.MissionsUI.activeSelf);
		Back();
		Assert.True(categories.activeSelf);
		Assert.False(shop.MissionsUI.activeSelf);
		// Yes goes on to the coins panel, whose back returns to the categories.
		Tap(toMissions);
		Tap(buyPack);
		Tap(In(shop.NoticeUI, "Yes"));
		Assert.False(shop.NoticeUI.activeSelf);
		Assert.True(shop.CoinsUI.activeSelf);
		Back();
		Assert.True(categories.activeSelf);
		Assert.Equal(7, Application.loadedLevel);

		// Coins opened from the missions panel, after a visit to the aliens, fade from the missions.
		Tap(In(categories, "Aliens"));
		Back();
		Tap(toMissions);
		// Called directly rather than tapped, then the fade is waited out by hand.
		shop.OnCoins();
		Host.RunUntil(() => !Game.Manager.isFading, 5f);
		Assert.True(shop.CoinsUI.activeSelf);
		Assert.False(shop.MissionsUI.activeSelf);
	}

	[Fact]
	public void CoinPurchaseWithoutInternetDoesNothing()
	{
		Start(0);
		Tap(toCoins);
		// Set after the coins panel is open, so only the buy sees no network.
		Host.InternetReachability = NetworkReachability.NotReachable;
		Tap(buyCoins);
		Assert.DoesNotContain(log, s => s.Contains("ores"));
		Assert.Null(GameObject.Find("Processing"));
		Assert.Null(Result());
	}

	[Fact]
	public void AlienLocksShowTheUnlockState()
	{
		Start(0);
		Material ghost = new Material { name = "Ghost" }, look = new Material { name = "Look" };
		CharacterGhostLock[] models = new CharacterGhostLock[2];
		for(int i = 0; i < 2; i++)
		{
			GameObject model = Scenes.Blank("Model " + i, shop.AliensUI);
			model.AddComponent<MeshRenderer>().sharedMaterial = look;
			models[i] = model.AddComponent<CharacterGhostLock>();
			// i * 6 gives indices 0 and 6; with nothing unlocked model 0 keeps its own material
			// and model 1 gets the ghost one.
			models[i].characterIndex = i * 6;
			models[i].ghostMat = ghost;
		}
		GameObject mechLock = Scenes.Blank("Lock 0", categories);
		mechLock.AddComponent<CharacterLock>().characterIndex = 0;
		GameObject alienLock = Scenes.Blank("Lock 6", categories);
		CharacterLock l6 = alienLock.AddComponent<CharacterLock>();
		l6.characterIndex = 6;
		l6.goToMechList = true;
		// One frame lets the locks apply: index 0 hides its lock, index 6 keeps it shown.
		Host.Frame();
		Assert.False(mechLock.activeSelf);
		Assert.True(alienLock.activeSelf);
		Tap(alienLock);
		Assert.Equal(6, Game.Manager.SelectedCharacter);
		Assert.True(shop.AliensUI.activeSelf);
		Assert.Same(look, models[0].renderer.sharedMaterial);
		Assert.Same(ghost, models[1].renderer.sharedMaterial);
	}
}
