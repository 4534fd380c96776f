using UnityEngine;

/// <summary>
/// The shop's item list. Owned quantities are saved by the shop as the "Inventory" int array, one
/// slot per item index, and read back here when the manager wakes.
/// </summary>
public class Item : MonoBehaviour
{
	public ItemEntry[] Items;
	
	private static Item instance = null;
	public static Item Manager{
		get{
			// Lookup order is the scene first, then the "System/Item Manager" resource, then a bare
			// new component with no items.
			if(instance == null) instance = (Item)FindObjectOfType(typeof(Item));
			if(instance == null) {
				Debug.LogWarning("Item Manager not found! Instantiating from resources.");
				try{
					GameObject tObj = (GameObject)Instantiate(Resources.Load("System/Item Manager"));
					tObj.name = "Item Manager";
					instance = tObj.GetComponent<Item>();
				}catch{
					Debug.LogWarning("Item Manager not found in resources! Creating new instance.");
					GameObject tObj = new GameObject();
					instance = tObj.AddComponent<Item>();
					tObj.name = "Item Manager";
				}
			}
			return instance;
		}
	}
	
	#region UNITY EVENTS
	
	void Awake(){
		if(instance == null) instance = (Item)FindObjectOfType(typeof(Item));
		
		DontDestroyOnLoad(instance);
		LoadInventory();
	}
	#endregion
	
	#region PUBLIC METHODS
	/// <summary>
	/// Slots beyond either length are ignored, so a save from a shorter list still loads.
	/// </summary>
	public void LoadInventory(){
		if(!SecurePrefs.HasKey("Inventory")) return;
		
		int[] quantities = ArrayPrefs.GetIntArray("Inventory");
		for(int i = 0; i < Items.Length && i < quantities.Length; i++){
			Items[i].Quantity = quantities[i];
		}
	}
	#endregion
}
