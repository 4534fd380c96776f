/// <summary>
/// Kind of a dialogue end action (DialogueAction).
/// </summary>
public enum EndActions
{
	MapState,
	DialogueState,
	Level,
	TutorialState
}
