// Stand-in for NGUI 2.x UILabel: a text widget keeping its text and font.
using UnityEngine;

public class UILabel : UIWidget
{
	public UIFont font;
	public string text = "";
}
