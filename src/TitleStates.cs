/// <summary>
/// Title screen sub-state.
/// </summary>
public enum TitleStates
{
	Title,
	MainMenu
}
