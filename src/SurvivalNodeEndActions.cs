/// <summary>
/// Kind of a survival node end action, run by Survival.ProcessNodeResults; the parameter is the
/// index of the node or reward to unlock.
/// </summary>
public enum SurvivalNodeEndActions
{
	UnlockNode,
	UnlockReward
}
