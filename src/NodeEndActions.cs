/// <summary>
/// Kind of a campaign node end action, run by Campaign.ProcessActions.
/// </summary>
public enum NodeEndActions
{
	MapState,
	DialogueState,
	Level,
	UnlockNode,
	UnlockNext,
	EndMission
}
