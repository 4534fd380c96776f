/*
 * Loads scene 3 only when the stage name is "Bellwood City"; any other name does nothing.
 */
using UnityEngine;

public class Stage : MonoBehaviour {
	public string stage;
	
	public void LoadLevel(){
		if(stage == "Bellwood City"){
			Game.Manager.LoadLevel(3);
		}
	}
}
