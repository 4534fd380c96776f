/// <summary>
/// Turn state of BattleController.
/// </summary>
public enum BattleStates
{
	Start,
	Select,
	Action,
	Counter,
	EndTurn,
	BonusChance,
	Bonus,
	Revive,
	End
}
