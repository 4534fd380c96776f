/*
 * Each frame this casts a ray straight down, up to 100 units, and moves the object to 0.1 above
 * the ground it hits.
 */
using UnityEngine;

public class RaycastBlobShadow : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		RaycastHit hit = new RaycastHit();	
		if (Physics.Raycast(transform.position, -Vector3.up, out hit, 100f, 11)) 
		{
			Debug.Log("Ground!");
			float dist = hit.distance;
			Vector3 position = transform.position;
			position.y = (hit.point.y + 0.1f);
			transform.position = position; 	
		}
	}
}
