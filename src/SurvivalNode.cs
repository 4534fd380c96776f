using UnityEngine;

/// <summary>
/// One survival gauntlet: how many enemies in a row, in which arena, its saved flags, and what
/// winning it unlocks (with no actions, the next node and the reward of the same index).
/// </summary>
[System.Serializable]
public class SurvivalNode
{
	public int EnemyCount;
	public int ArenaIndex;
	public bool Unlocked;
	public bool Finished;
	public SurvivalNodeEndAction[] nodeEndActions;
}
