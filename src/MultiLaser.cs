/*
 * Fires a volley of pooled `Laser` projectiles from `launcher` at the opponent. `Awake` loads the
 * Laser prefab once and creates `laserCount` inactive copies. `FireLaser` repositions and
 * reactivates each copy, tags and aims it by this object's P1 or P2 tag, spreads the volley
 * symmetrically, passes in the `EffectsController`, and initializes it. It starts the clip only
 * when it isn't already playing.
 */
using UnityEngine;

public class MultiLaser : MonoBehaviour 
{
	Laser[] lasers;
	public int laserCount;
	
	public Transform target;
	public Transform launcher;
	
	public string HitTag;
	
	EffectsController control;
	
	public AudioClip audioClip;
	AudioSource asource;
	
	void Awake()
	{
		control = GetComponent<EffectsController>();
		
		Laser Lasertemplate = null;
		
		// `laserCount` must be set before `Awake`; the pool size is fixed from then on.
		lasers = new Laser[laserCount];

		// Spawn lasers into array
		for (int i = 0; i < laserCount; i++) {
			if (Lasertemplate == null)
				Lasertemplate = Resources.Load ("Projectiles/Laser", typeof (Laser)) as Laser;
			 // Integer `Range(-3, 3)` gives a z offset from -3 to 2.
			 Laser laser = (Laser)Instantiate (Lasertemplate, launcher.position + new Vector3 (0, 0, Random.Range (-3, 3)), launcher.rotation);
			lasers [i] = laser;
			lasers [i].gameObject.SetActive (false);
		}
	}
	
	void Start () {
		
	}
	
	void FireLaser()
	{
		string side = this.gameObject.tag;
		int sign = 1;
		Laser laser;
			for(int i = 0; i < laserCount; i++) 
			{
				laser = lasers[i];

				lasers[i].transform.position = launcher.position + new Vector3(0, 0, Random.Range(-3, 3));
				laser.transform.localRotation = launcher.rotation;
			
				laser.pos = laser.transform.position;
	
				laser.gameObject.SetActive(true);
				// The tag combines this object's side with `HitTag`, for example "P1" followed by
				// `HitTag`.
				laser.tag = side + HitTag;
				
				
				// An object tagged "P2" aims at P1, and any other tag aims at P2; the LaserTarget
				// child is looked up once and cached in `target`.
				if(side == "P2")
				{
					if(target == null) target = GameObject.FindWithTag("P1").transform.FindChild("LaserTarget");
					laser.targetTag = "P1";
				} 
				else
				{
					laser.targetTag = "P2";
					if(target == null) target = GameObject.FindWithTag("P2").transform.FindChild("LaserTarget");
				}

				laser.target = target;
				
				// The first half fans to one side and the second half mirrors it. With 4 lasers:
				// i=0 gives ydir 0, i=1 gives 1, and i=2 and i=3 copy the ydir of lasers 1 and 0.
				if(i < laserCount/2) {
					laser.xdir = 1;
					
					sign *= -1;
					laser.ydir = (i * sign);
				} else {
					laser.xdir = -1;
					laser.ydir = lasers[laserCount - 1 - i].ydir;
				}
				
				laser.FXControl = control;
				laser.Initialize ();
				if(audioClip)
				{
					if(asource)
					{
						// Inside the loop, only the first laser starts the clip; later ones find
						// it playing and skip.
						if(!asource.isPlaying)
						{
							asource = Audio.Manager.PlaySound(audioClip);
						}
					}
					else
					{
						asource = Audio.Manager.PlaySound(audioClip);
					}
				}
			}
	}
}
