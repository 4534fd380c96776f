/*
 * Stores its start position, local scale and its renderer's own material instance in Start.
 */
using UnityEngine;

public class GlowPlane : MonoBehaviour {
	Vector3 pos, scale;
	public float minGlow = 0.2f;
	public float maxGlow = 0.5f;
	public Color glowColor = Color.white;
	Material mat;
	
	void Start () {
		pos = transform.position;
		scale = transform.localScale;
		mat = renderer.material;
	}
	
	void Update () {

	}
}
