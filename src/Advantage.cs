/// <summary>
/// Result of the type matchup of two fighters.
/// </summary>
public enum Advantage
{
	Normal,
	Good,
	Bad
}
