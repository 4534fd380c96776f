using UnityEngine;

/// <summary>
/// This script makes it easy to build screen-size independent user interfaces.
/// Attach to a camera that's rendering your UI, and it will ensure that the interface
/// always remains the same size. The size is determined by the height of such camera
/// multiplied by the specified scaling value. The default scale of '1' means that for
/// the UI to be properly made pixel-perfect, your screen's height must be divisible by '2'.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
public class UIOrthoCamera : MonoBehaviour
{
	Camera mCam;
	Transform mTrans;

	void Start ()
	{
		mCam = camera;
		mTrans = transform;
		mCam.orthographic = true;
	}

	void Update ()
	{
		float y0 = (mCam.rect.yMin * Screen.height);
		float y1 = (mCam.rect.yMax * Screen.height);
		// Half the viewport's pixel height times scale. A full-screen rect on a 768-pixel-high
		// screen with scale 1 gives 384, one unit per pixel.
		float adjusted = (y1 - y0) * 0.5f * mTrans.lossyScale.y;
		// Assigned only on change so the camera is not rewritten every frame.
		if (!Mathf.Approximately(mCam.orthographicSize, adjusted)) mCam.orthographicSize = adjusted;
	}
}
