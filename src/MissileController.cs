using UnityEngine;

/// <summary>
/// A straight projectile (missile or beam) fired by MissileLauncher or BeamGun. It flies to the
/// LaserTarget of the fighter tagged targetTag and, on arrival, sends "<HitTag>Reaction" to it.
/// </summary>
public class MissileController : MonoBehaviour
{
	public string		targetTag;
	// Read from the tag the launcher gives (side plus hit tag, e.g. "P1Strong") when left empty.
	public string		HitTag		= "";
	public float		speed		= 60f;
	public float		lifeTime	= 3f;
	// Effect of the shooter's EffectsController played at the hit; -1 for none.
	public int			FXIndex		= -1;

	private Transform	target;
	private bool		Initialized	= false;
	private float		spawnTime;

	public void Initialize()
	{
		GameObject victim = GameObject.FindWithTag(targetTag);
		target = null;
		if(victim)
		{
			target = victim.transform.FindChild("LaserTarget");
			if(target == null)
				target = victim.transform;
		}

		if(HitTag == "" && (tag.StartsWith("P1") || tag.StartsWith("P2")))
		{
			HitTag = tag.Substring(2);
		}

		if(target)
		{
			transform.LookAt(target);
		}
		spawnTime	= Time.time;
		Initialized	= true;
	}

	private void Update()
	{
		if(!Initialized)
			return;

		if(target == null || Time.time - spawnTime > lifeTime)
		{
			Initialized = false;
			Destroy(gameObject);
			return;
		}

		Vector3 way		= target.position - transform.position;
		float distance	= speed * Time.deltaTime;
		if(way.magnitude <= distance)
		{
			transform.position = target.position;
			Hit();
		}
		else
		{
			transform.position += way.normalized * distance;
		}
	}

	private void Hit()
	{
		Initialized = false;

		// The shooter is the other side.
		GameObject shooter = GameObject.FindWithTag(targetTag == "P1" ? "P2" : "P1");
		if(FXIndex >= 0 && shooter)
		{
			EffectsController control = shooter.GetComponent<EffectsController>();
			if(control)
				control.PlayEffect(FXIndex, target.position);
		}

		target.root.gameObject.SendMessage(HitTag + "Reaction", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
