using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The fighter roster. Each fighter's progress is saved by the battle under "<Name>CharacterSheet"
/// as a float array in CharacterStats order, and read back here when the manager wakes.
/// </summary>
public class Character : MonoBehaviour
{
	public List<CharacterSheet> Characters;
	
	private static Character instance = null;
	public static Character Manager{
		get{
			// Lookup order is the scene first, then the "System/Character Manager" resource, then a
			// bare new component with an empty roster.
			if(instance == null) instance = (Character)FindObjectOfType(typeof(Character));
			if(instance == null) {
				Debug.LogWarning("Character Manager not found! Instantiating from resources.");
				try{
					GameObject tObj = (GameObject)Instantiate(Resources.Load("System/Character Manager"));
					tObj.name = "Character Manager";
					instance = tObj.GetComponent<Character>();
				}catch{
					Debug.LogWarning("Character Manager not found in resources! Creating new instance.");
					GameObject tObj = new GameObject();
					instance = tObj.AddComponent<Character>();
					tObj.name = "Character Manager";
				}
			}
			return instance;
		}
	}
	
	#region UNITY EVENTS
	
	void Awake(){
		if(instance == null) instance = (Character)FindObjectOfType(typeof(Character));
		
		DontDestroyOnLoad(instance);
		LoadCharacters();
	}
	#endregion
	
	#region PUBLIC METHODS
	/// <summary>
	/// Returns the roster's own sheet, not a copy, so changes made in battle stay in the roster.
	/// </summary>
	public CharacterSheet GetCharacter(int iVal){
		return Characters[iVal];
	}
	
	/// <summary>
	/// Overwrites the saved values of every fighter that has a saved sheet; the others keep the
	/// roster data.
	/// </summary>
	public void LoadCharacters(){
		foreach(CharacterSheet sheet in Characters){
			string key = sheet.Name + "CharacterSheet";
			if(!SecurePrefs.HasKey(key)) continue;
			
			float[] fStats = ArrayPrefs.GetFloatArray(key);
			if(fStats == null || fStats.Length < 10) continue;
			
			sheet.Level			= (int)fStats[(int)CharacterStats.Level];
			sheet.Health		= fStats[(int)CharacterStats.Health];
			sheet.Attack		= fStats[(int)CharacterStats.Attack];
			sheet.Defense		= fStats[(int)CharacterStats.Defense];
			sheet.Throw			= fStats[(int)CharacterStats.Throw];
			sheet.AttackExp		= fStats[(int)CharacterStats.AttackExp];
			sheet.DefenseExp	= fStats[(int)CharacterStats.DefenseExp];
			sheet.ThrowExp		= fStats[(int)CharacterStats.ThrowExp];
			sheet.Unlocked		= fStats[(int)CharacterStats.Unlocked] == 1;
			sheet.ArcadeLevel	= (int)fStats[(int)CharacterStats.ArcadeLevel];
		}
	}
	#endregion
}
