using UnityEngine;

/// <summary>
/// A shop item. Name is also the localisation key and the "<Name> Portrait" sprite; Quantity is
/// saved in the "Inventory" array at the item's index.
/// </summary>
[System.Serializable]
public class ItemEntry
{
	public string Name;
	public int Price;
	public int Quantity;
}
