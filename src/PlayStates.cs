/// <summary>
/// Sub-state of play, kept across scene loads.
/// </summary>
public enum PlayStates
{
	WorldMap
}
