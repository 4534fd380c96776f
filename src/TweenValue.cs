/*
 * Tweens one float, exposed through Value, as a UITweener.
 */
using UnityEngine;

/// <summary>
/// Tween the object's value.
/// </summary>

[AddComponentMenu("NGUI/NorviVia/Tween/Value")]
public class TweenValue : UITweener
{
	public float from;
	public float to = 1f;
	
	float tweenValue;

	public float Value { get { return tweenValue; } set { tweenValue = value; } }
	
	/// <summary>
	/// A linear blend; for example, from 0 and to 8 at factor 0.25 gives 2.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { tweenValue = (from * (1f - factor) + to * factor); }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	
	static public TweenValue Begin (GameObject go, float duration, float fval)
	{
		TweenValue comp = UITweener.Begin<TweenValue>(go, duration);
		// Starts from whatever value the component already holds, so a new tween continues from
		// where the last one stopped.
		comp.from = comp.Value;
		comp.to = fval;
		
		return comp;
	}
}
