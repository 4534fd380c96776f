/// <summary>
/// Animation groups of a fighter. The three attacks must stay in a row: the battle plays Attack1,
/// Attack2 and Attack3 for normal, fast and charge attacks and picks at random from Attack1..Attack3.
/// </summary>
public enum AnimGroup
{
	Idle = 0,
	Charge = 1,
	Attack1 = 2,
	Attack2 = 3,
	Attack3 = 4,
	Block,
	BlockFlinch,
	BlockToIdle,
	Fall,
	FallFlinch,
	StandUp,
	Throw,
	Special,
	Dazed,
	Faint,
	TellAttack,
	TellBlock,
	TellBreak
}
