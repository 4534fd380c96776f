// Stand-in for the ShadowProjector shadow renderer: keeps the camera it is set up for (nothing is drawn).
using UnityEngine;

public class ShadowProjector : MonoBehaviour
{
	public Camera cam;

	Camera mSetupFor;

	public void Setup ()
	{
		mSetupFor = cam;
	}
}
