/// <summary>
/// Steps of the tutorial battle. TutorialN must equal N: the steps are counted up by one and
/// index the tutorial panels.
/// </summary>
public enum TutorialStates
{
	Tutorial0 = 0,
	Tutorial1,
	Tutorial2,
	Tutorial3,
	Tutorial4,
	Tutorial5,
	Tutorial6,
	Tutorial7,
	Tutorial8,
	Tutorial9,
	Tutorial10,
	Tutorial11,
	Tutorial12,
	Tutorial13,
	Tutorial14,
	Tutorial15,
	Tutorial16,
	Tutorial17,
	Tutorial18,
	Tutorial19,
	Tutorial20,
	Tutorial21,
	Tutorial22,
	Tutorial23,
	Tutorial24,
	Tutorial25,
	Tutorial26,
	Tutorial27
}
