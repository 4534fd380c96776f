/*
 * Finds every CameraShake in the scene and shakes the first one whose camera is enabled; nothing
 * happens when no such camera exists.
 */
using UnityEngine;

public static class CameraExtension
{
    public static void ShakeCamera(float intensity)
    {
        //Shake Camera
        CameraShake[] shakeCams = (CameraShake[]) Object.FindObjectsOfType(typeof(CameraShake));			
		CameraShake currentShakeCam = null;
		for (int i = 0; i < shakeCams.Length; i++)
		{
			if (shakeCams[i].camera.enabled == true)
			{
				currentShakeCam = shakeCams[i];
				break;
			}
		}
		if (currentShakeCam != null)
		{
			currentShakeCam.Shake(intensity);
		}
    }
}
