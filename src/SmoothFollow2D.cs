/*
 * Each frame, eases this object toward the target's x and y plus an offset while keeping its own
 * z. It returns to its start position when disabled.
 */
using UnityEngine;

public class SmoothFollow2D : MonoBehaviour {

	public Transform target;
	public float smoothTime = 0.3f;
	
	private Transform thisTransform;
	private Vector2 velocity;

	private Vector3 pos;
	public Vector3 offset;
	
	void Start() {
		thisTransform = transform;
		pos = thisTransform.position;
	}

	void OnDisable(){
		thisTransform.position = pos;
	}

	void Update () {
	 thisTransform.position = new Vector3(Mathf.SmoothDamp(thisTransform.position.x, target.position.x + offset.x, ref velocity.x, smoothTime), Mathf.SmoothDamp(thisTransform.position.y, target.position.y + offset.y, ref velocity.y, smoothTime), thisTransform.position.z);
	}
	/// <summary>
	/// Mirrors the horizontal offset for the P2 side; calling it twice restores the original
	/// offset.
	/// </summary>
	public void SetP2(){
		offset.x *= -1;
	}
}
