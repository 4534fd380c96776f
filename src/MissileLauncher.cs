/*
 * Spawns missiles from a prefab named by missile under Resources/Projectiles, aimed at the
 * opponent's LaserTarget. Fire makes straight shots driven by MissileController;
 * FireHomingMissiles makes homing shots, using the pool when a pool manager exists, and plays a
 * launch sound. Both methods pick the opponent from the root object's tag, cache the target after
 * the first lookup, and tag each shot with the root tag plus HitTag.
 */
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
	Transform target;
	
	public AudioClip audioClip;
	AudioSource asource;
	
	string LauncherTag;
	
	void OnEnable() {
	}
	
	void Awake() {
		// The effects controller comes from the root object, and homing missiles receive it as
		// FXControl.
		control = transform.parent.root.GetComponent<EffectsController>();
	}
	
	public void Fire() {
		
		if(missileObj == null) 
			missileObj = (GameObject)Resources.Load("Projectiles/"+missile, typeof(GameObject));

		string LauncherTag = transform.root.gameObject.tag;
		
		if(target == null) 
			target = GameObject.FindGameObjectWithTag(LauncherTag == "P2" ? "P1" : "P2").transform.FindChild("LaserTarget");
		
		// Only P2 launchers turn toward the target; P1 launchers fire along their current facing.
		if(LauncherTag == "P2"){
			transform.LookAt(target);
		}
		
		GameObject go = (GameObject)Instantiate(missileObj, transform.position, transform.rotation);
		
		go.tag = LauncherTag + HitTag;
		MissileController missileController = go.GetComponent<MissileController>();
		
		if(LauncherTag == "P2"){
			transform.LookAt(target);
			missileController.targetTag = "P1";
		} else {
			missileController.targetTag = "P2";
		}
		missileController.Initialize();
	}
	
	public void FireHomingMissiles(){
		
		GameObject go = null;
		
		LauncherTag = transform.root.gameObject.tag;
		
		if(target == null) 
			target = GameObject.FindGameObjectWithTag(LauncherTag == "P2" ? "P1" : "P2").transform.FindChild("LaserTarget");
		
		if(Pool.Manager){
			if(missileObj == null) 
				missileObj = (GameObject)Resources.Load("Projectiles/"+missile, typeof(GameObject));
				
			// Pool.Manager is tested as a Unity object, so this path runs only when a pool manager
			// exists; otherwise the missile is instantiated directly.
			go = Pool.Instantiate(missileObj, transform.position, transform.rotation);
		}
		else{
			if(missileObj == null) 
				missileObj = (GameObject)Resources.Load("Projectiles/"+missile, typeof(GameObject));
				
			go = (GameObject)Instantiate(missileObj, transform.position, transform.rotation);
		}

		go.tag = LauncherTag + HitTag;
		HomingMissile homingMissile = go.GetComponent<HomingMissile>();
		homingMissile.Target = target;
		homingMissile.HitTag = HitTag;
		if(LauncherTag == "P2"){
			homingMissile.targetTag = "P1";
		} else {
			homingMissile.targetTag = "P2";
		}
		
		homingMissile.FXControl = control;
		homingMissile.Initialize();
		
		// The sound is skipped while this launcher's previous clip is still playing, so a quick
		// volley of homing missiles does not stack overlapping copies.
		if(asource){
			if(asource.isPlaying) return;
		}
		
		if(audioClip){
			asource = Audio.Manager.PlaySound(audioClip, false);
		}
	}
}
