/// <summary>
/// Fighter race. Beating a locked Alien unlocks it.
/// </summary>
public enum Race
{
	Mech,
	Alien
}
