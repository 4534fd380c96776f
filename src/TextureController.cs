/*
 * Steps a material's main texture through a grid of sprite frames over time. It runs in the editor
 * too, but sets the offset and scale only in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextureController : MonoBehaviour {
 
	public int uvAnimationTileX = 24;
	public int uvAnimationTileY = 1;
	public float framesPerSecond = 10f;
 
	void  Update (){
		int index = (int)(Time.time * framesPerSecond);
		
        index = index % (uvAnimationTileX * uvAnimationTileY);
		
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);       
		
		int uIndex = index % uvAnimationTileX;
        int vIndex = index / uvAnimationTileX;
		
		// Frames run left to right starting from the top row. In a 4x2 grid, index 5 gives u=1 and
		// v=1, so the offset is (0.25, 0).
		Vector2 offset = new Vector2 (uIndex * size.x, 1.0f - size.y - vIndex * size.y);

        if(Application.isPlaying){
			renderer.material.SetTextureOffset ("_MainTex", offset);
        	renderer.material.SetTextureScale ("_MainTex", size);
		}
    }
}
