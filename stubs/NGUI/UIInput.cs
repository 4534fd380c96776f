// Stand-in for NGUI 2.x UIInput: a text field with its label and the text shown while it is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string defaultText = "";
}
