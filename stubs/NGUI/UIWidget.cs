// Stand-in for NGUI 2.x UIWidget: the base of the widgets. Nothing is drawn; a widget keeps its color.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}

	/// <summary>
	/// No texture sizes exist here, so only the position is snapped to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect ()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
	}
}
