/*
 * Fires a beam prefab loaded by name from Resources/Projectiles at the opposing player's
 * LaserTarget child. Each shot is tagged with the launcher's root tag plus HitTag and told which
 * player tag to target before Initialize runs.
 */
using UnityEngine;

public class BeamGun : MonoBehaviour {
	
	public string trigger;
	public string beam;
	public string HitTag;
	public float spawnDelay= 0.1f;
	
	private float hitCounter;
	private bool isHit;
	
	private GameObject beamObj;
	
	Transform target;
	
	void OnEnable() {
	}
	
	void Awake() {
	}
	
	/// <summary>
	/// The target is cached after the first lookup, so later calls return at once and never re-aim,
	/// even if the opponent moves.
	/// </summary>
	public void PointTo(){
		if(target != null) return;
		
		string LauncherTag = transform.root.gameObject.tag;
		
		// A root tagged P2 aims at P1; any other root tag, including P1, aims at P2.
		if(LauncherTag == "P2"){
			if(target == null) {
				target = GameObject.FindWithTag("P1").transform.FindChild("LaserTarget");
				transform.LookAt(target);
			}
		} else {
			if(target == null) {
				target = GameObject.FindWithTag("P2").transform.FindChild("LaserTarget");
				transform.LookAt(target);
			}
		}
	}
	
	public void Fire() {
		
		if(beamObj == null) 
			beamObj = (GameObject)Resources.Load("Projectiles/"+beam, typeof(GameObject));

		string LauncherTag = transform.root.gameObject.tag;
		
		if(LauncherTag == "P2"){
			if(target == null) {
				target = GameObject.FindWithTag("P1").transform.FindChild("LaserTarget");
				transform.LookAt(target);
			}
		} else {
			if(target == null) {
				target = GameObject.FindWithTag("P2").transform.FindChild("LaserTarget");
				transform.LookAt(target);
			}
		}
		
		GameObject go = (GameObject)Instantiate(beamObj, transform.position, transform.rotation);
		
		// For example, a P1 launcher with HitTag "Beam" gives the shot the tag "P1Beam".
		go.tag = LauncherTag + HitTag;
		MissileController control = go.GetComponent<MissileController>();
		if(LauncherTag == "P2"){
			control.targetTag = "P1";
		} else {
			control.targetTag = "P2";
		}
		
		control.Initialize();
	}
}
