// Stand-in for NGUI 2.x IgnoreTimeScale: measures frame time in real time, unaffected by Time.timeScale.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mTime = 0f;
	float mDelta = 0f;
	bool mTimeStarted = false;

	/// <summary>
	/// Real time between the last two UpdateRealTimeDelta calls.
	/// </summary>
	public float realTimeDelta { get { return mDelta; } }

	protected virtual void OnEnable ()
	{
		mTimeStarted = true;
		mDelta = 0f;
		mTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Call once per frame; the first call after enabling gives the time since then.
	/// </summary>
	public float UpdateRealTimeDelta ()
	{
		float now = Time.realtimeSinceStartup;
		mDelta = mTimeStarted ? Mathf.Max(0f, now - mTime) : 0f;
		mTime = now;
		mTimeStarted = true;
		return mDelta;
	}
}
