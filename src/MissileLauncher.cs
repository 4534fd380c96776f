using UnityEngine;

public class MissileLauncher : MonoBehaviour {
		
	public string trigger;
	public string missile;
	public string HitTag;
	public float spawnDelay= 0.1f;
	
	private float hitCounter;
	private bool isHit;
	
	private GameObject missileObj;
	
	private EffectsController control;
	
	bool isRightRot;
	Transform targetGO;
	
	public AudioClip audioClip;
	AudioSource asource;
	
	string LauncherTag;
	
	void OnEnable() {
	}
	
	void Awake() {
		// The effects controller comes from the root object and is handed to homing missiles.
		control = transform.parent.root.GetComponent<EffectsController>();
	}
	
	public void Fire() {
		
		if(missileObj == null) 
			missileObj = (GameObject)Resources.Load("Projectiles/"+missile, typeof(GameObject));

		// The root tag picks the side, and any tag other than "P2" is treated as P1.
		string LauncherTag = transform.root.gameObject.tag;
		
		// Cached after the first lookup. The opposing root must have a "LaserTarget" child.
		if(targetGO == null) 
			targetGO = GameObject.FindGameObjectWithTag(LauncherTag == "P2" ? "P1" : "P2").transform.FindChild("LaserTarget");
		
		// Only P2 turns toward the target before spawning, so the missile inherits that rotation.
		if(LauncherTag == "P2"){
			transform.LookAt(targetGO);
		}
		
		GameObject go = (GameObject)Instantiate(missileObj, transform.position, transform.rotation);
		
		// Side tag plus HitTag, so "P1" and "Hit" give "P1Hit".
		go.tag = LauncherTag + HitTag;
		MissileController control = go.GetComponent<MissileController>();
		
		if(LauncherTag == "P2"){
			transform.LookAt(targetGO);
			control.targetTag = "P1";
		} else {
			control.targetTag = "P2";
		}
		control.Initialize();
	}
	
	public void FireHomingMissiles(){
		
		GameObject go = null;
		
		LauncherTag = transform.root.gameObject.tag;
		
		if(targetGO == null) 
			targetGO = GameObject.FindGameObjectWithTag(LauncherTag == "P2" ? "P1" : "P2").transform.FindChild("LaserTarget");
		
		// Uses the pool when one exists and plain Instantiate otherwise, loading the prefab once
		// in either case.
		if(Pool.Manager){
			if(missileObj == null) 
				missileObj = (GameObject)Resources.Load("Projectiles/"+missile, typeof(GameObject));
				
			go = Pool.Instantiate(missileObj, transform.position, transform.rotation);
		}
		else{
			if(missileObj == null) 
				missileObj = (GameObject)Resources.Load("Projectiles/"+missile, typeof(GameObject));
				
			go = (GameObject)Instantiate(missileObj, transform.position, transform.rotation);
		}

		go.tag = LauncherTag + HitTag;
		HomingMissile control = go.GetComponent<HomingMissile>();
		control.Target = targetGO;
		control.HitTag = HitTag;
		if(LauncherTag == "P2"){
			control.targetTag = "P1";
		} else {
			control.targetTag = "P2";
		}
		
		control.FXControl = this.control;
		control.Initialize();
		
		// The clip is not restarted while the previous one is still playing, so rapid volleys
		// share one sound.
		if(asource){
			if(asource.isPlaying) return;
		}
		
		if(audioClip){
			asource = Audio.Manager.PlaySound(audioClip, false);
		}
	}
}
