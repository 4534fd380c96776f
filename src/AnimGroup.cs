/// <summary>
/// Animation groups of a fighter. The three attacks must stay at 2, 3 and 4: the battle plays
/// (AnimGroup)(n + 1) for normal, fast and charge attacks and picks from Attack1..Attack3.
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
