using UnityEngine;

/// <summary>
/// One fighter of the roster: identity, level, current and base stats, experience and unlock state.
/// Level, Health, the three combat stats, their experience, Unlocked and ArcadeLevel are saved under
/// "<Name>CharacterSheet"; everything else comes from the roster data.
/// </summary>
[System.Serializable]
public class CharacterSheet
{
	public string Name;
	public string AltName;
	public Race race;
	public CharacterType Type;
	
	public int Level = 1;
	public int ArcadeLevel = 1;
	
	public float Health;
	public float Attack;
	public float Defense;
	public float Throw;
	
	public float AttackExp;
	public float DefenseExp;
	public float ThrowExp;
	
	public float baseHealth;
	public float baseAttack;
	public float baseDefense;
	public float baseThrow;
	public float hpModifier;
	
	public float Speed;
	public float Luck;
	public float ReviveHealth;
	public int Foresight;
	
	public bool Unlocked;
	public bool useWideCam;
	public bool Pregen;
	
	/// <summary>
	/// Returns a copy at a level between minLevel and maxLevel (both included, at least 1). The
	/// combat stats are raised from their base values, in proportion to them, until the battle's
	/// level formula (A + D + T - 6) / 6 gives that level; Health follows the level as it does on a
	/// level-up. The copy is marked Pregen, so winning with it never saves over the player's sheet.
	/// </summary>
	public CharacterSheet GenerateCharacter(int minLevel, int maxLevel)
	{
		int level = minLevel;
		if(maxLevel > minLevel) level = Random.Range(minLevel, maxLevel + 1);
		if(level < 1) level = 1;
		
		CharacterSheet sheet = (CharacterSheet)MemberwiseClone();
		
		float baseSum = baseAttack + baseDefense + baseThrow;
		float extra = Mathf.Max(0f, level * 6 + 6 - baseSum);
		float share = baseSum > 0f ? extra / baseSum : 0f;
		int addAttack = (int)(baseAttack * share);
		int addDefense = (int)(baseDefense * share);
		
		// Throw takes what is left, so the sum lands exactly on the level's threshold.
		sheet.Attack = Mathf.Clamp(baseAttack + addAttack, 1f, Mathf.Max(1f, baseAttack * 50));
		sheet.Defense = Mathf.Clamp(baseDefense + addDefense, 1f, Mathf.Max(1f, baseDefense * 50));
		sheet.Throw = Mathf.Clamp(baseThrow + extra - addAttack - addDefense, 1f, Mathf.Max(1f, baseThrow * 50));
		
		sheet.AttackExp = 0f;
		sheet.DefenseExp = 0f;
		sheet.ThrowExp = 0f;
		sheet.ReviveHealth = 0f;
		
		sheet.Level = level;
		sheet.Health = baseHealth + (level * hpModifier - 20);
		sheet.Pregen = true;
		
		return sheet;
	}
}
