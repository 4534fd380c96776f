/*
 * Adds uvAnimationRate times frame time to an offset every frame and applies it to one material's
 * texture only while the renderer is enabled.
 */
using UnityEngine;

public class ScrollingUV : MonoBehaviour {
	
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;
	
	void LateUpdate()
	{
		uvOffset += (uvAnimationRate * Time.deltaTime);
		if(renderer.enabled)
		{
			renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
		}
	}
}
