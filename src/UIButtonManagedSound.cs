using UnityEngine;

/// <summary>
/// This holds no state, and its Start and Update do nothing.
/// </summary>
public class UIButtonManagedSound: MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
