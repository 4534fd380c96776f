using UnityEngine;

/// <summary>
/// Switches a fighter's attached objects: hit volumes take the side's tag, and objects shown only
/// for the player's fighter are turned off on the opponent.
/// </summary>
public class ToggleObject : MonoBehaviour
{
	// Objects tagged "<side><suffix>" by SetHitTag, e.g. "P1Hit".
	public GameObject[]	hitObjects;
	public string		hitSuffix	= "Hit";
	// Objects that only the player's fighter shows.
	public GameObject[]	playerObjects;

	public string		hitTag		= "";

	public void SetHitTag(string tag)
	{
		hitTag = tag;
		for(int i = 0; i < hitObjects.Length; i++)
		{
			if(hitObjects[i])
				hitObjects[i].tag = tag + hitSuffix;
		}
	}

	public void Disable()
	{
		for(int i = 0; i < playerObjects.Length; i++)
		{
			if(playerObjects[i])
				playerObjects[i].SetActive(false);
		}
	}
}
