/// <summary>
/// Index layout of the saved "<Name>CharacterSheet" float array (ten entries).
/// </summary>
public enum CharacterStats
{
	Level = 0,
	Health,
	Attack,
	Defense,
	Throw,
	AttackExp,
	DefenseExp,
	ThrowExp,
	Unlocked,
	ArcadeLevel
}
