/// <summary>
/// Outcome of one resolved slot: which side performs which move, or Skip. None (0) is an unresolved
/// slot.
/// </summary>
public enum ActionStates
{
	None = 0,
	Skip,
	P1Attack,
	P1FastAttack,
	P1ChargeAttack,
	P1Defend,
	P1Counter,
	P1DefendSpecial,
	P1Throw,
	P1Special,
	P1Taunt,
	P2Attack,
	P2FastAttack,
	P2ChargeAttack,
	P2Defend,
	P2Counter,
	P2DefendSpecial,
	P2Throw,
	P2Special,
	P2Taunt
}
