/// <summary>
/// State of the Cinematic manager; Start pauses the battle, cameras and tutorial input.
/// </summary>
public enum CinematicState
{
	Start,
	End
}
