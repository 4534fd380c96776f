/// <summary>
/// The move a fighter queues into one of the three slots of a turn. None is an empty slot;
/// 1..9 are the ordinary moves in groups of three (attacks, defends, breaks), which AutoAction and
/// the AI pick by number and by range.
/// </summary>
public enum ActionTypes
{
	None = 0,
	Attack,
	FastAttack,
	ChargeAttack,
	Defend,
	Taunt,
	Counter,
	Break,
	DamageBreak,
	HealthBreak,
	Special
}
