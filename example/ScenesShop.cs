using UnityEngine;

/// <summary>
/// The shop (levels 7 and 10, and behind level 6's grid): a ShopControl-tagged ShopController, its
/// panels with the buy scripts on them, a button per stat item, mission pack and coin pack, and the
/// notice. Level 6 has no categories to show.
/// </summary>
public static partial class Scenes
{
	public static ShopController Shop(bool categories)
	{
		GameObject root = Blank("Shop", null, "ShopControl", false);
		ShopController shop = root.AddComponent<ShopController>();
		shop.CategoriesUI = Blank("Categories", root, null, categories);
		shop.ItemsUI = Blank("Items Panel", root, null, false);
		shop.NoticeUI = Blank("Notice", root, null, false);
		Button("Yes", shop.NoticeUI, root, "OnYes");
		Button("No", shop.NoticeUI, root, "OnCancel");
		shop.AliensUI = Blank("Aliens Panel", root, null, false);
		shop.AliensUI.AddComponent<AlienBuyController>();

		GameObject panel = shop.StatsUI = Blank("Stats Panel", root, null, false);
		StatBuyController stat = panel.AddComponent<StatBuyController>();
		stat.Name = Label("Name", panel); stat.Price = Label("Price", panel);
		stat.Qty = Label("Qty", panel); stat.Desc = Label("Desc", panel);
		stat.Coins = Label("Coins", panel); stat.Pic = Add<UISprite>("Pic", panel);
		Button("Buy", panel, panel, "OnBuyStat");

		panel = shop.MissionsUI = Blank("Missions Panel", root, null, false);
		MissionBuyController mission = panel.AddComponent<MissionBuyController>();
		mission.Name = Label("Name", panel); mission.Price = Label("Price", panel);
		mission.Desc = Label("Desc", panel); mission.Coins = Label("Coins", panel);
		mission.Pic = Add<UISprite>("Pic", panel);
		mission.Buy = Button("Buy", panel, panel, "OnBuyMission");

		// The mission packs are the items MissionBuyController unlocks missions for; the rest are stats.
		int[] packs = { 8, 9, 10, 12, 13 };
		for (int i = 0; i < Item.Manager.Items.Length; i++)
		{
			bool pack = System.Array.IndexOf(packs, i) >= 0;
			Button(Item.Manager.Items[i].Name, pack ? shop.MissionsUI : shop.StatsUI, pack ? shop.MissionsUI : shop.StatsUI, "OnItemSelect", i);
		}

		panel = shop.CoinsUI = Blank("Coins Panel", root, null, false);
		CoinsController coins = panel.AddComponent<CoinsController>();
		coins.Coins = Label("Coins", panel); coins.price = Label("Price", panel);
		coins.name = Label("Name", panel); coins.name2 = Label("Name2", panel);
		coins.portrait = Add<UISprite>("Portrait", panel);
		for (int i = 0; i < 5; i++) Button("Coin Pack " + i, panel, panel, "SelectCoin", i);
		Button("Buy", panel, panel, "Buy");

		if (categories)
		{
			Button("Stats", shop.CategoriesUI, root, "OnStats");
			Button("Missions", shop.CategoriesUI, root, "OnMissions");
			Button("Coins", shop.CategoriesUI, root, "OnCoins");
			Button("Aliens", shop.CategoriesUI, root, "OnAliens");
		}
		root.SetActive(true);
		return shop;
	}
}
