/*
 * Shows a random level label, "Lv:" followed by a value from 1 to 19, on this object's UILabel.
 */
using UnityEngine;

public class RandomLevel : MonoBehaviour {

	public UILabel Level;
	int lv;
	
	void Start () {
		Level = GetComponent<UILabel>();
		lv = Random.Range(1,20);
		Level.text = "Lv:"+lv;
	}
}
