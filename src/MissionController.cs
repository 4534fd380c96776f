/*
 * Picks a random opponent, level and arena on `Start` and shows them on labels. `LoadLevel` then
 * hands those picks to Game.Manager: player 1 is character 0 and player 2 is generated from the
 * picked sheet.
 */
using UnityEngine;

public class MissionController : MonoBehaviour
{
	public UILabel displayName;
	public UISprite displayImage;
	public UILabel displayLevel;
	public UILabel displayArena;
	
	CharacterSheet enemySheet;
	int enemyLevel;
	int arenaIndex;
	
	void Start()
	{
		// The integer `Range` excludes its maximum; with 30 characters this picks an index from 9
		// to 20.
		enemySheet = Character.Manager.Characters[Random.Range(9, Character.Manager.Characters.Count-9)];
		enemyLevel = Random.Range(1,5);
		// The count comes from the name dictionary but indexes the arena array, so the two sizes
		// must match.
		arenaIndex = Random.Range(0,Arena.Arenas.Count);
		
		displayName.text = enemySheet.Name;
		displayImage.spriteName = enemySheet.Name + " Hex";
		displayLevel.text = "Lv:" + enemyLevel;
		displayArena.text = Arena.Manager.GetName(arenaIndex);
	}
	
	public void LoadLevel()
	{
		Game.Manager.P1 = Character.Manager.GetCharacter(0);
		Game.Manager.P2 = enemySheet.GenerateCharacter(enemyLevel, enemyLevel); 
		Game.Manager.LoadLevel(Arena.Manager.GetIndex(arenaIndex));

	}
}
