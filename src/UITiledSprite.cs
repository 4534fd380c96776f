using UnityEngine;

/// <summary>
/// Little sister to Sliced Sprite, this one tiles the texture instead of stretching it.
/// For this to work properly, you should avoid using atlases for tiling sprites.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Replaces the inherited Sliced type, so this always reports Tiled.
	/// </summary>
	public override Type type { get { return Type.Tiled; } }
}
