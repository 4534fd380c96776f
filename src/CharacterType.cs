/// <summary>
/// Fighter archetype: Power beats Speed, Speed beats Defense, Defense beats Power.
/// </summary>
public enum CharacterType
{
	Power,
	Defense,
	Speed
}
