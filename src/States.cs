/// <summary>
/// Coarse application state.
/// </summary>
public enum States
{
	Title,
	Loading
}
