/*
 * Drives a shop panel. Selecting an item shows its localized name and description, price, owned
 * quantity and portrait. Buying spends coins, raises the quantity, and saves both the coins and
 * the whole inventory. Fonts switch with the locale, and the coin label refreshes every frame.
 */
using UnityEngine;

public class StatBuyController : MonoBehaviour {
	
	public UILabel Name;
	public UILabel Price;
	public UILabel Qty;
	public UILabel Desc;
	public UILabel Coins;

	public UISprite Pic;
	
	Localization loc;
	
	void Start(){
		// OnItemSelect reads loc, which OnEnable sets before Start whenever a localization
		// instance exists.
		OnItemSelect(26); // Default option when shop opens
	}
	
	void OnEnable(){
		if(Localization.instance != null) OnLocalize(Localization.instance);
	}
	
	void OnLocalize (Localization locale) {
		if (locale)	loc = locale;
		
		string fontName = loc.Get("Font");
		
		// A value equal to the key "Font" leaves the fonts unchanged, and only Name's current font
		// is checked to detect that a switch is needed.
		if(fontName != "Font") {
			if(Name.font.name != fontName){
				GameObject go = Resources.Load("Fonts/"+fontName, typeof(GameObject)) as GameObject;
				Name.font = go.GetComponent<UIFont>();
				Price.font = go.GetComponent<UIFont>();
				Desc.font = go.GetComponent<UIFont>();
				Qty.font = go.GetComponent<UIFont>();
				Coins.font = go.GetComponent<UIFont>();
			}
		}
	}

	void Update(){
		Coins.text = Game.Coins+"";
	}
	
	public void OnItemSelect(int iVal){
		Game.SelectedItemIndex = iVal;
		ItemEntry item = Item.Manager.Items[iVal];
		
		string locText = loc.Get(item.Name);
		if(locText != Name.text) Name.text = locText;
		
		locText = loc.Get(item.Name+" Item Desc");
		if(locText != Desc.text) Desc.text = locText;
		
		Price.text = item.Price.ToString();
		Qty.text = "x"+ item.Quantity.ToString();
		Pic.spriteName = item.Name+" Portrait";
		Game.Manager.PlayButton();
	}

	public void OnBuyStat(){
		// For example, with 100 coins and a price of 30, the quantity rises by one and 70 coins
		// remain. With 20 coins nothing is bought, and the ShopControl object receives OnCoins
		// instead.
		if(Game.Coins >= Item.Manager.Items[Game.SelectedItemIndex].Price){
			Item.Manager.Items[Game.SelectedItemIndex].Quantity++;
			Game.Coins -= Item.Manager.Items[Game.SelectedItemIndex].Price;
			SecurePrefs.SetInt("Coins", Game.Coins);
			Qty.text = "x"+ Item.Manager.Items[Game.SelectedItemIndex].Quantity.ToString();
			int[] quantities = new int[Item.Manager.Items.Length];
			for(int i=0; i < Item.Manager.Items.Length; i++)	quantities[i] = Item.Manager.Items[i].Quantity;
			ArrayPrefs.SetIntArray("Inventory", quantities);
		} else {
			GameObject go = GameObject.FindWithTag("ShopControl");
			if(go) go.SendMessage("OnCoins", gameObject, SendMessageOptions.DontRequireReceiver);
		}
		Game.Manager.PlayButton();
	}
}
