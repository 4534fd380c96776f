// Stand-in for NGUI 2.x UICheckbox: the check sprite and the state it starts in.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;
}
