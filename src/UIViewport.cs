using UnityEngine;

/// <summary>
/// Viewport makes it possible to have a non-UI camera fill only a portion of the screen determined by UI.
/// This script has to be attached to the camera rendering the background or the 3D scene.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Target camera used for the anchor dimensions.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Target anchor to be used to calculate the dimensions for viewport's region.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Target anchor to be used to calculate the dimensions for viewport's region.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Target scaling value to be used if normal scaling ends up zero (when both anchors are on the same point).
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		// Falls back to the main camera when no source camera is assigned.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 v1 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 v2 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Normalized viewport rect with origin at bottom-left. Anchors at screen (100,500) and
			// (300,200) on a 400x600 screen give (0.25, 0.333, 0.5, 0.5).
			Rect rect = new Rect(
				v1.x / Screen.width,
				v2.y / Screen.height,
				(v2.x - v1.x) / Screen.width,
				(v1.y - v2.y) / Screen.height);

			// Orthographic size follows the rect's share of screen height; half the height gives
			// half of fullSize.
			float size = fullSize * rect.height;

			// Both properties are assigned only when they differ.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
