/// <summary>
/// Side of a multiplayer match this device plays: P1 hosts, P2 joins.
/// </summary>
public enum PlayerSides
{
	P1,
	P2
}
