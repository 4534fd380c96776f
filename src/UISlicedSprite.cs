using UnityEngine;

/// <summary>
/// Sliced Sprite is a sprite whose sides are stretched, unlike Tiled Sprite. There are pros and cons to this.
/// The main benefit is that you're not limited to a specific sprite size anymore, and your materials/textures
/// aren't arbitrarily limited to powers of two. The disadvantage is that your corners don't stay perfectly as
/// they were originally authored.
/// </summary>

[ExecuteInEditMode]
public class UISlicedSprite : UISprite
{
	/// <summary>
	/// Always reports Sliced, so the sprite type cannot be changed on this component.
	/// </summary>
	public override Type type { get { return Type.Sliced; } }
}
