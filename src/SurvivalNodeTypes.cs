/// <summary>
/// Kind of a survival map node: an enemy gauntlet or a coin reward.
/// </summary>
public enum SurvivalNodeTypes
{
	Enemy,
	Reward
}
