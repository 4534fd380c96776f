// Stand-in for NGUI 2.x TweenColor: tweens the color of the widget on the same object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color mColor = Color.white;

	/// <summary>
	/// The widget's color, or the tween's own value when the object has no widget.
	/// </summary>
	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			return (w != null) ? w.color : mColor;
		}
		set
		{
			mColor = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		float f0 = 1f - factor;
		color = new Color(from.r * f0 + to.r * factor, from.g * f0 + to.g * factor,
			from.b * f0 + to.b * factor, from.a * f0 + to.a * factor);
	}

	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
