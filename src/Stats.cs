/// <summary>
/// Character stat an ItemEffect changes.
/// </summary>
public enum Stats
{
	Health,
	Attack,
	Defense,
	Throw
}
