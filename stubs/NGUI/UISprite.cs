// Stand-in for NGUI 2.x UISprite: a sprite widget keeping its atlas, sprite name, type and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	public UIAtlas atlas;
	public string spriteName = "";
	public float fillAmount = 1f;
	[SerializeField] Type mType = Type.Simple;

	public virtual Type type { get { return mType; } }
}
