/*
 * Receives Muneris callbacks for purchases, store queries, takeovers and app events after Start
 * registers this object with Muneris.AddCallback. Failed or cancelled purchases report an event
 * named by a prefix plus the package name, show successOBJ with a message and call
 * Game.Manager.ProcessingIAP(1). A consumable product message adds its quantity to Game.Coins,
 * notifies HeroTime or the ShopControl object unless it came from tapjoy or offerwall, stores the
 * total through SecurePrefs and shows the same panel. The other callbacks log, report or do
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Muneris;
using Muneris.VirtualStore;
using Muneris.Takeover;
using Muneris.MetaData;
using Muneris.AppEvent;
using Muneris.AppMessage;
[ScriptAttributes(HasPrefab = true)]
public class AppEventCallbacks : MonoBehaviour, IMunerisCallback, IProductPurchaseStatusCallback, 
		ITakeoverCallback, IAppEventCallback, IProductMessageCallback, IVirtualStoreCallback
{
	public GameObject successOBJ;
	public UILabel successText;
	
	#region VirtualStore
	void IProductPurchaseStatusCallback.OnProductPurchaseComplete(ProductPackage productPackage)
	{
		// Coins are not changed here; they are credited in OnProductMessageReceive.
		Muneris.AppEvent.AppEvents.Report("SUCCESS_" + productPackage.Name);
		Debug.Log("PurchaseSuccess");
	}
	
	void IProductPurchaseStatusCallback.OnProductPurchaseFail(ProductPackage productPackage, VirtualStoreException e)
	{
		Muneris.AppEvent.AppEvents.Report("FAILED_" + productPackage.Name);
		Debug.Log("PurchaseFailed");
		// When successOBJ is unassigned the panel, text and ProcessingIAP(1) call are all skipped;
		// a missing label only leaves the panel's previous text.
		if(successOBJ)
		{
			if(successText != null)
			{
				successText.text = "PURCHASE FAILED, TAP TO CONTINUE";
			}
			successOBJ.SetActive(true);
			Game.Manager.ProcessingIAP(1);
		}
	}
	
	void IProductPurchaseStatusCallback.OnProductPurchaseCancel(ProductPackage productPackage)
	{
		Muneris.AppEvent.AppEvents.Report("CANCELLED_" + productPackage.Name);
		Debug.Log("PurchaseCanceled");
		if(successOBJ)
		{
			if(successText != null)
			{
				successText.text = "PURCHASE CANCELLED, TAP TO CONTINUE";
			}
			successOBJ.SetActive(true);
			Game.Manager.ProcessingIAP(1);
		}
	}
	
	void IProductPurchaseStatusCallback.OnProductRestoreComplete(System.Collections.ArrayList productPackages)
	{
		
	}
	
	
	void IProductPurchaseStatusCallback.OnProductRestoreFail(VirtualStoreException e)
	{
		
	}
	#endregion
	
	void Start () 
	{
		// Without this registration none of the callback methods below are routed to this object.
		Muneris.Muneris.AddCallback(this);
		
		Debug.Log("IsReady = " + Muneris.Muneris.Instance.IsReady);
		Debug.Log("Getting packages using VirtualStore.QueryProductPackages()");
	}
	
	#region AppEvent
	public void OnEvent(string eventName, Hashtable args)
	{
		Debug.Log("App Event: " + eventName + " has been executed.");
		// args may be null or empty; only a non-empty table logs its count.
		if(args != null && args.Count > 0)
		{
			Debug.Log(eventName + " " + args.Count);
		}
	}
	
	#endregion
	
	#region Takeover
	public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
	{
		Debug.Log("Takeover " + takeoverEvent.Event + " has been requested.");
	}
	
	public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
	{    
		Debug.Log("Takeover " + takeoverEvent.Event + " has been loaded.");
	}
	
	public void OnTakeoverDismiss(TakeoverEvent takeoverEvent)
	{
		Debug.Log("Takeover " + takeoverEvent.Event + " has been dismissed.");
	}
	
	public void OnTakeoverFail(TakeoverEvent takeoverEvent, MunerisException munerisException)
	{
		Debug.Log("Takeover " + takeoverEvent.Event + " has been failed.");
	}
	
	public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent)
	{
		Debug.Log("Takeover " + takeoverEvent.Event + " has been ended.");
	}
	
	#endregion
	#region VirtualStore
	public void OnProductPackagesQueryComplete(List<ProductPackage> productPackages)
	{
		Debug.Log("Muneris Callback :OnProductPackagesQueryComplete");
		// Logs each package name, or a notice when the list is empty, then the total.
		if(productPackages.Count > 0)
		{
			for(int i=0; i<productPackages.Count; i++)
			{
				Debug.Log(productPackages[i].Name);
			}
		}
		else
		{
			Debug.Log("No Product Packages");
		}
		Debug.Log("Packages returned: " + productPackages.Count);
	}
	
	public void OnProductPackagesQueryFail(VirtualStoreException e)
	{
		Debug.Log("Muneris Callback :Product Packages Query Fail");
		
	}
	
	public void OnProductsQueryComplete(List<Product> products)
	{
		
	}
	
	public void OnProductsQueryFail(VirtualStoreException e)
	{
		
	}
	
	public void OnProductMessageReceive(ProductMessage productMessage)
	{
		Product product = productMessage.Product;
		// Only consumables are handled; any other product type leaves coins and UI untouched.
		if (product.ProductType == ProductType.Consumable)
		{
			// Example: with 100 coins and a quantity of 50, Game.Coins becomes 150 and that value
			// is stored below.
			Game.Coins += productMessage.Quantity;
			
			Game.Manager.DisableUI();
			
			// The cast exposes Source; messages from tapjoy or offerwall skip the OnBuyCoins
			// notice but still add coins, store them and show the panel.
			if(((Message)productMessage).Source != "tapjoy" && ((Message)productMessage).Source != "offerwall")
			{
				// HeroTime takes precedence: OnBuyCoins is broadcast to it and its children, and
				// the ShopControl-tagged object is tried only when HeroTime is absent.
				GameObject heroTime = GameObject.Find("HeroTime");
				if(heroTime)
				{
					heroTime.BroadcastMessage("OnBuyCoins");
				}
				else
				{
					GameObject shopControl = GameObject.FindWithTag("ShopControl");
					if(shopControl) shopControl.SendMessage("OnBuyCoins", gameObject, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			// Stores the updated total under the key Coins.
			SecurePrefs.SetInt("Coins", Game.Coins);
			
			if(successOBJ)
			{
				if(successText != null)
				{
					successText.text = "YOU GOT " + productMessage.Quantity + " ORES ,TAP TO CONTINUE";
				}
				successOBJ.SetActive(true);
			}
			
			// This is a Consumable product.
			Game.Manager.ProcessingIAP(1);
		}
	}
	#endregion
}
