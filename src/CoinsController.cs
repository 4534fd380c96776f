/*
 * Runs the coin-pack shop screen. SelectCoin stores a tier index and fills the preview labels, Buy
 * sends the store purchase for that stored index, and GetCoins credits the coins and saves the
 * total. Indexes 0 to 4 map to the same pack in all three switches, so a tier changed in one
 * switch must be changed in the others. The balance label is redrawn every frame from Game.Coins.
 */
using UnityEngine;
using System.Collections.Generic;


public class CoinsController : MonoBehaviour {

	//PUBLIC		
	public UILabel Coins;
	
	//alien
	public UISprite portrait;
	public UILabel price;
	public UILabel name2;
	public UILabel name;
	
	public int coinIndex = 0;
	
	//successIAP
	public GameObject successOBJ;
	public UILabel successText;
	
	private List<Muneris.VirtualStore.ProductPackage>	pckg = new List<Muneris.VirtualStore.ProductPackage>();

	
	//INITIALIZE
	void Start ()
	{
	}
	
	void Update ()
	{
		// Refreshed every frame, so coins added anywhere show up here without a call.
		Coins.text = Game.Coins + string.Empty;
	}

	//PUBLIC FUNCTIONS

    public void OnFadeTo()
    {
        
    }
	
	public void SelectCoin(int iVal)
	{
		// Kept for Buy, which reads it instead of taking its own argument; an index outside 0 to 4
		// is still stored but changes no label.
		coinIndex = iVal;
		
		Game.Manager.PlayButton();
		
		switch (iVal)
		{
		case 0:
			name.text = "3,600";
			name2.text = "3,600";
			price.text = "$1.99";
			
			portrait.spriteName = "coins_0.99";	
			
			Muneris.AppEvent.AppEvents.Report("BTN_3600ORES");
			break;
			
		case 1:
			name.text = "13,500";
			name2.text = "13,500";
			price.text = "$3.99";
			
			portrait.spriteName = "coins_2.99";	
			
			Muneris.AppEvent.AppEvents.Report("BTN_13500ORES");
			break;
			
		case 2:
			name.text = "30,000";
			name2.text = "30,000";
			price.text = "$7.99";
			
			portrait.spriteName = "coins_4.99";	
			
			Muneris.AppEvent.AppEvents.Report("BTN_30000ORES");
			break;
			
		case 3:
			name.text = "90,000";
			name2.text = "90,000";
			price.text = "$14.99";
			
			portrait.spriteName = "coins_9.99";	
			
			Muneris.AppEvent.AppEvents.Report("BTN_90000ORES");
			break;
			
		case 4:
			name.text = "360,000";
			name2.text = "360,000";
			price.text = "$29.99";
			
			portrait.spriteName = "coins_19.99";	
			
			Muneris.AppEvent.AppEvents.Report("BTN_360000ORES");
			break;
		}
		
		portrait.MakePixelPerfect();
		
	}
	
	public void Buy()
	{
		// Without a network the tap is dropped silently, with no sound and no processing window.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;			
		}
		
		Game.Manager.PlayButton();
			
		Debug.Log("Virtual Store Purchase");
		
		Game.Manager.ProcessingIAP(0);
		
		switch (coinIndex)
		{
		case 0:
			// The product id is the amount followed by ores; for example, 3600 + "ores" gives
			// "3600ores".
			Muneris.VirtualStore.VirtualStore.Purchase(3600 + "ores");
			break;
		case 1:
			Muneris.VirtualStore.VirtualStore.Purchase(13500 + "ores");
			break;
		case 2:
			Muneris.VirtualStore.VirtualStore.Purchase(30000 + "ores");
			break;
		case 3:
			Muneris.VirtualStore.VirtualStore.Purchase(90000 + "ores");
			break;
		case 4:
			Muneris.VirtualStore.VirtualStore.Purchase(360000 + "ores");
			break;
		}
			
	}
	
	public void GetCoins(int iVal)
	{
		Game.Manager.DisableUI();
		
		// Only one receiver is told: the HeroTime object and its children if that object exists,
		// otherwise the object tagged ShopControl, which gets this controller's GameObject as its
		// argument.
		GameObject herotime = GameObject.Find("HeroTime");
		
		if (herotime) {
			herotime.BroadcastMessage("OnBuyCoins");
		}
		else {
			
			GameObject control = GameObject.FindWithTag("ShopControl");
			
			if (control) {
				control.SendMessage("OnBuyCoins",this.gameObject,SendMessageOptions.DontRequireReceiver);
			}

		}		
		
		string coin = "PURCHASE SUCCESSFUL.TAP TO CONTINUE";
		switch (iVal)
		{						
		case 0:
			coin = 3600 + string.Empty;
		    Game.Coins += 3600;
			
			break;
		case 1:
			coin = 13500 + string.Empty;
		    Game.Coins += 13500;
			
			break;
		case 2:
			coin = 30000 + string.Empty;
		    Game.Coins += 30000;
			
			break;
		case 3:
			coin = 90000 + string.Empty ;
		    Game.Coins += 90000;
			
			break;
		case 4:
			coin = 360000 + string.Empty;
		    Game.Coins += 360000;
			
			break;
		}
		
		// The total is written on every call, even when iVal matched no case.
		SecurePrefs.SetInt("Coins",Game.Coins);
		
	}

}
