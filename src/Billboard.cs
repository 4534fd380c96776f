/*
 * Each frame points its forward axis against the active camera's forward, keeping only the
 * resulting yaw and its own pitch and roll.
 */
using UnityEngine;

public class Billboard : MonoBehaviour 
{
	void Update() 
	{
		Vector3 angles = transform.eulerAngles;
		transform.LookAt(transform.position + Game.ActiveCamera.transform.rotation * Vector3.back, Game.ActiveCamera.transform.rotation * Vector3.up);
		
		transform.eulerAngles = new Vector3(angles.x, transform.eulerAngles.y, angles.z);
	}
}
