/// <summary>
/// Story dialogue to play next: one opening and one closing dialogue per mission.
/// </summary>
public enum DialogueStates
{
	None = 0,
	Mission1Start,
	Mission1End,
	Mission2Start,
	Mission2End,
	Mission3Start,
	Mission3End,
	Mission4Start,
	Mission4End,
	Mission5Start,
	Mission5End,
	Mission6Start,
	Mission6End,
	Mission7Start,
	Mission7End,
	Mission8Start,
	Mission8End,
	Mission9Start,
	Mission9End,
	Mission10Start,
	Mission10End,
	Mission11Start,
	Mission11End,
	Mission12Start,
	Mission12End,
	Mission13Start,
	Mission13End,
	Mission14Start,
	Mission14End,
	Mission15Start,
	Mission15End,
	Mission16Start,
	Mission16End
}
