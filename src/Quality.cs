/// <summary>
/// Graphics quality level.
/// </summary>
public enum Quality
{
	Low,
	Medium,
	Highest
}
