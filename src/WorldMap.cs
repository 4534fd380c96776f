/*
 * Menu buttons that load scenes by build index. Random, multiplayer and story also set Game.Mode
 * after requesting the load, and back and story both load scene 9.
 */
using UnityEngine;

public class WorldMap : MonoBehaviour {
	
	public void OnRandom(){
		Game.Manager.LoadLevel(4);
		Game.Mode = GameModes.Arcade;
	}
	public void OnMulti(){
		Game.Manager.LoadLevel(5);
		Game.Mode = GameModes.Multiplayer;
	}
	public void OnBack(){
		Game.Manager.LoadLevel(9);
	}
	public void OnShop(){
		Game.Manager.LoadLevel(10);
	}
	
	public void OnStory(){
		Game.Manager.LoadLevel(9);
		Game.Mode = GameModes.Story;
	}
	
	public void OnHome(){
		Game.Manager.LoadLevel(13);
	}
	
}
