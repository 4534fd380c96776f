/*
 * With Game.P1Index 0, hides target once more than eight characters are unlocked (nine hides,
 * eight does not) and has no branch to reshow it; otherwise target follows
 * Game.Manager.P1.Unlocked.
 */
using UnityEngine;

public class DisableIfUnlocked : MonoBehaviour 
{	
	public GameObject target;
	
	void Update () 
	{
		if(Game.P1Index == 0)
		{
			int numUnlocked = 0;
			
			foreach(CharacterSheet sheet in Character.Manager.Characters)
			{
				if(sheet.Unlocked)
				{
					numUnlocked++;
				}
			}
			
			if(numUnlocked > 8 && target.active) 
			{
				target.SetActive(false);
			}
		}
		else
		{
			if(Game.Manager.P1.Unlocked && target.active) 
			{
				target.SetActive(false);
			}
			else if(!Game.Manager.P1.Unlocked && !target.active)
			{
				target.SetActive(true);
			}
		}
	}
}
