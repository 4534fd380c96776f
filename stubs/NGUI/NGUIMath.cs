// Stand-in for NGUI 2.x NGUIMath: the spring helpers the game calls (exponential decay towards rest).
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Moves from towards to; a larger strength gets there faster.
	/// </summary>
	public static float SpringLerp (float from, float to, float strength, float deltaTime)
	{
		float t = 1f - (float)System.Math.Exp(-strength * deltaTime);
		return from + (to - from) * t;
	}

	/// <summary>
	/// Slows velocity (a distance per 1/60 s frame, as the callers' momentum is) down by strength over
	/// deltaTime and returns the distance it covered meanwhile.
	/// </summary>
	public static Vector2 SpringDampen (ref Vector2 velocity, float strength, float deltaTime)
	{
		if (strength <= 0f) return velocity * (deltaTime * 60f);
		float decay = (float)System.Math.Exp(-strength * deltaTime);
		Vector2 offset = velocity * (60f * (1f - decay) / strength);
		velocity = velocity * decay;
		return offset;
	}
}
