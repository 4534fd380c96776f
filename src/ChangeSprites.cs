/*
 * Whenever it is enabled, in the editor too, it gathers every UISprite named locked, box or boss
 * and moves each one to atlas atls. It renames locked to arcade-05 and makes box fully opaque.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class ChangeSprites : MonoBehaviour {
	public UIAtlas atls;

	void OnEnable () {
		List<UISprite> lst = new List<UISprite>();
		var objs = FindObjectsOfType(typeof(UISprite));
		for(int i=0;i<objs.Length;i++){
			if(((UISprite)objs[i]).spriteName == "locked") lst.Add((UISprite)objs[i]);
			if(((UISprite)objs[i]).spriteName == "box") lst.Add((UISprite)objs[i]);
			if(((UISprite)objs[i]).spriteName == "boss") lst.Add((UISprite)objs[i]);
		}
		for(int i=0;i<lst.Count;i++){
			// One sprite on an object named Sprite (HexBG) ends the whole pass and leaves every
			// later sprite unchanged.
			if(lst[i].gameObject.name == "Sprite (HexBG)") return;
			if(lst[i].spriteName == "locked" || lst[i].spriteName == "box" || lst[i].spriteName == "boss"){
				lst[i].atlas = atls;
				if(lst[i].spriteName == "locked")lst[i].spriteName = "arcade-05";
				if(lst[i].spriteName == "box")lst[i].alpha = 1;
				
			}
		}
	}
	// Update is called once per frame
	void Update () {
	}
}
