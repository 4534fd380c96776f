/// <summary>
/// Direction of the screen fade.
/// </summary>
public enum FadeDirection
{
	FadeIn,
	FadeOut
}
