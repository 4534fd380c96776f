/*
 * Each frame shows this object only while the character at characterIndex is locked, or, when
 * reversed, only while unlocked, also matching col to that state unless notlocked is set. Clicking
 * selects the character and, with goToMechList, sends OnAliens to the ShopControl-tagged object.
 */
using UnityEngine;

public class CharacterLock : MonoBehaviour
{
	public int characterIndex;
	
	public Collider col;
	
	public bool reversed;
	
	public bool goToMechList;
	
	public bool notlocked;
	
	void Update () 
	{		
		if(characterIndex < Character.Manager.Characters.Count)
		{
			if(!reversed) {
				gameObject.SetActive(!Character.Manager.GetCharacter(characterIndex).Unlocked);
			}
			else 
			{
				if(notlocked == false)
				{
					col.enabled = (Character.Manager.GetCharacter(characterIndex).Unlocked);
				}
				
				gameObject.SetActive(Character.Manager.GetCharacter(characterIndex).Unlocked);
			}
		}
	}
	
	void OnClick()
	{
		Game.Manager.SelectedCharacter = characterIndex;
		
		if(goToMechList) {
			GameObject go = GameObject.FindWithTag("ShopControl");
			if(go) go.SendMessage("OnAliens", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
