/*
 * Forwards indexed fire and aim calls to the launcher or beam gun at that index in its arrays.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour {
	
	public MissileLauncher[] Launchers;
	public BeamGun[] beamGuns;
	
	void OnEnable(){
		
	}
	
	void Awake(){
	}
	
	void Fire(int i){
		Launchers[i].Fire();	
	}
	
	void FireHoming(int i){
		Launchers[i].FireHomingMissiles();	
	}
	
	void FireBeam(int i){
		beamGuns[i].Fire();	
	}
	
	void PoinTo(int i){
		beamGuns[i].PointTo();
	}
}
