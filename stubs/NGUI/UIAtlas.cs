// Stand-in for NGUI 2.x UIAtlas: a named list of the sprites of one texture (no texture here).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "";
	}

	public List<Sprite> spriteList = new List<Sprite>();
}
