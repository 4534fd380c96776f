/*
 * Whenever enabled, sets this renderer's material to the one saved in Awake if the character at
 * characterIndex is unlocked, otherwise ghostMat.
 */
using UnityEngine;

public class CharacterGhostLock : MonoBehaviour {

	public int characterIndex;
	
	public Material ghostMat;
	public Material unlockMaterial;
	
	private void Awake()
	{	
		enabled = false;
		unlockMaterial = renderer.sharedMaterial;
	}
	
	private void OnEnable()
	{	
		enabled = false;
		
		renderer.material = Character.Manager.GetCharacter(characterIndex).Unlocked ? unlockMaterial : ghostMat;
	}
	
}
