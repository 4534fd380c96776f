/// <summary>
/// Play mode. Game.Mode is never initialised, so value 0 is the start-up mode.
/// </summary>
public enum GameModes
{
	Arcade = 0,
	Story,
	Survival,
	Multiplayer,
	Local
}
