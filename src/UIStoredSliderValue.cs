using UnityEngine;

/// <summary>
/// Sets the slider value when enabled from something stored in SecurePrefs, when disabled it stores the value to SecurePrefs
/// </summary>

[RequireComponent(typeof(UISlider))]
[AddComponentMenu("NGUI/Custom/Interaction/Stored Slider Value")]
public class UIStoredSliderValue : MonoBehaviour
{
	public string storedKey;
	public float defaultValue = 1.0f;
	
	UISlider mSlider;
	
	void Awake ()
	{
		// Cached in Awake so OnEnable and OnDisable can use it without another lookup.
		mSlider = GetComponent<UISlider>();
	}
	
	void OnEnable ()
	{
		if (!string.IsNullOrEmpty(storedKey)) {
			// A missing stored value falls back to defaultValue.
			mSlider.sliderValue = SecurePrefs.GetFloat(storedKey, defaultValue);
		}
	}
	
	/// <summary>
	/// The value is saved on disable, so changes are lost only if the component is never disabled.
	/// </summary>
	void OnDisable ()
	{
		if (!string.IsNullOrEmpty(storedKey)) {
			SecurePrefs.SetFloat(storedKey, mSlider.sliderValue);
		}
	}
}
