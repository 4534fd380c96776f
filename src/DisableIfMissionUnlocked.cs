/*
 * Each frame hides target while Game.Manager.P1 is unlocked and shows it otherwise.
 */
using UnityEngine;

public class DisableIfMissionUnlocked : MonoBehaviour 
{
	public GameObject target;
	
	void Update () 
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
