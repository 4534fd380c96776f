/*
 * Shop panel for buying campaign mission packs with coins. `OnItemSelect` shows the chosen item
 * from `Item.Manager` and shows or hides Buy from the unlock state of key missions in that pack.
 * `OnBuyMission` deducts the price, unlocks the pack's missions and saves coins and mission
 * states. `OnEnable` localizes and preselects item 8, and `Update` refreshes the coin label every
 * frame.
 */
using UnityEngine;

public class MissionBuyController : MonoBehaviour {
	public UILabel Name;
	public UILabel Price;
	public UILabel Desc;
	public UILabel Coins;
	
	public UISprite Pic;
	public GameObject Buy;
	
	int SelectedChapter;
	Localization loc;
	
	void OnEnable () {
		if(Localization.instance != null) OnLocalize (Localization.instance);
		// `loc` must already be set here, since `OnItemSelect` calls `loc.Get`.
		OnItemSelect (8);
		
		Muneris.Takeover.Takeovers.ShowBuiltinUI = true;
	}
	
	void OnLocalize (Localization locale) {
		if (locale)
		{
			loc = locale;
		}
		
		string val = loc.Get("Font");
		
		// Fonts are reloaded only when the locale names one and `Name` isn't already using it; all
		// four labels take the same font.
		if(val != "Font" && Name.font.name != val)
		{
			GameObject g = Resources.Load("Fonts/" + val, typeof(GameObject)) as GameObject;
			
			Name.font = g.GetComponent<UIFont> ();
			Price.font = g.GetComponent<UIFont> ();
			Desc.font = g.GetComponent<UIFont> ();
			Coins.font = g.GetComponent<UIFont> ();
		}
	}
	
	void Update()
	{
		Coins.text = Game.Coins.ToString();
	}
	
	public void OnItemSelect(int iVal)
	{
		Game.SelectedItemIndex = iVal;
		ItemEntry curItem = Item.Manager.Items[iVal];
		
		string locVal = loc.Get (curItem.Name);
			
		if(locVal != Name.text) Name.text = locVal;
		
		// The description key is the item name plus " Item Desc".
		locVal = loc.Get (curItem.Name + " Item Desc");
		
		if(locVal != Desc.text) Desc.text = locVal;

		Price.text = curItem.Price.ToString();
		
		Pic.spriteName = curItem.Name + " Portrait";
		
		// Packs map to missions: item 8 covers 3 to 6, item 9 covers 7 to 10, item 10 covers 11 to
		// 15, item 12 covers 7 to 15, and item 13 covers all; any other index leaves Buy as it
		// was.
		switch (Game.SelectedItemIndex) {
		case 8:
			// Only the pack's first mission is checked; for example, Buy stays visible for item 8
			// while mission 3 is locked, whatever 4 to 6 are.
			Buy.SetActive(!Campaign.Manager.Missions[3].Unlocked);
			break;
		case 9:
			Buy.SetActive(!Campaign.Manager.Missions[7].Unlocked);
			break;
		case 10:
			Buy.SetActive(!Campaign.Manager.Missions[11].Unlocked);
			break;
		case 12:
			// Shows Buy only while both mission 7 and mission 11 are locked.
			Buy.SetActive(!Campaign.Manager.Missions[11].Unlocked && !Campaign.Manager.Missions[7].Unlocked);
			break;
		case 13:
			// Shows Buy while any of missions 3, 7 or 11 is locked.
			Buy.SetActive(!Campaign.Manager.Missions[3].Unlocked || !Campaign.Manager.Missions[7].Unlocked || !Campaign.Manager.Missions[11].Unlocked|| !Campaign.Manager.Missions[11].Unlocked);
			break;
		}
	}
	
	public void OnBuyMission() 
	{
		// Example: with 500 coins and a price of 300, coins drop to 200 and are stored at once;
		// short of the price, a "ShopControl"-tagged object gets `OnNotice` instead.
		if (Game.Coins >= Item.Manager.Items [Game.SelectedItemIndex].Price) {
			Game.Coins -= Item.Manager.Items[Game.SelectedItemIndex].Price;
			SecurePrefs.SetInt ("Coins", Game.Coins);
			
			switch (Game.SelectedItemIndex) {
			case 8:
				Campaign.Manager.Missions [3].Unlocked = true;
				Campaign.Manager.Missions [4].Unlocked = true;
				Campaign.Manager.Missions [5].Unlocked = true;
				Campaign.Manager.Missions [6].Unlocked = true;
				Muneris.AppEvent.AppEvents.Report("Unlock_Mission_4_-_7_in_Story_Mode");
				break;
			case 9:
				Campaign.Manager.Missions [7].Unlocked = true;
				Campaign.Manager.Missions [8].Unlocked = true;
				Campaign.Manager.Missions [9].Unlocked = true;
				Campaign.Manager.Missions [10].Unlocked = true;
				break;
			case 10:
				Campaign.Manager.Missions [11].Unlocked = true;
				Campaign.Manager.Missions [12].Unlocked = true;
				Campaign.Manager.Missions [13].Unlocked = true;
				Campaign.Manager.Missions [14].Unlocked = true;
				Campaign.Manager.Missions [15].Unlocked = true;
				break;
			case 12:
				for(int i = 7; i <= 15; i++) Campaign.Manager.Missions [i].Unlocked = true;
				break;
			case 13: // all
				foreach(CampaignEntry e in Campaign.Manager.Missions) e.Unlocked = true;
				break;
			}
			
			// Buy is hidden after any purchase that passed the price check, and the unlocks are
			// then persisted.
			Buy.SetActive(false);
			Campaign.Manager.SaveMissionStates();
		} else {
			GameObject n = GameObject.FindWithTag("ShopControl");
			if(n) n.SendMessage("OnNotice", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
