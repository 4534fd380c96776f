/// <summary>
/// Map screen to show: the world map, or mission N's map at N (missions are cast from index + 1).
/// </summary>
public enum MapStates
{
	WorldMap = 0,
	Mission1,
	Mission2,
	Mission3,
	Mission4,
	Mission5,
	Mission6,
	Mission7,
	Mission8,
	Mission9,
	Mission10,
	Mission11,
	Mission12,
	Mission13,
	Mission14,
	Mission15,
	Mission16
}
