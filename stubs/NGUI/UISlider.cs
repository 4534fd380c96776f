// Stand-in for NGUI 2.x UISlider: keeps the slider's value (0 to 1).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1f;
}
