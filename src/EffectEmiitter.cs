/*
 * On a physics collision, asks the EffectsController on the root object to play effect
 * effectsIndex at the first contact point. This only happens if a RainManager was found in the
 * scene.
 */
using UnityEngine;

public class EffectEmiitter : MonoBehaviour {
	RainManager manager;
	private EffectsController controller;
	public int effectsIndex;
	void Awake() {
		manager = (RainManager)FindObjectOfType(typeof(RainManager));
        controller = transform.parent.root.GetComponent<EffectsController>();
    }
	
	void OnCollisionEnter(Collision collision) {
		ContactPoint contact = collision.contacts[0];
		Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
		Vector3 pos = contact.point;
		
		if (manager) {
             controller.PlayEffect(effectsIndex, pos);
		}
	}
}
