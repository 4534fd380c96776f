using UnityEngine;

/// <summary>
/// Empty component; it currently has no behaviour.
/// </summary>
public class UISliderStoreValue : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
