using UnityEngine;

/// <summary>
/// One pooled laser of a MultiLaser volley. It arcs from pos to target, bent sideways by xdir and
/// ydir, then sends "<HitTag>Reaction" to the target's fighter and switches itself off.
/// </summary>
public class Laser : MonoBehaviour
{
	public Vector3		pos;
	public Transform	target;
	public string		targetTag;
	public int			xdir;
	public int			ydir;
	// Read from the tag MultiLaser gives (side plus hit tag, e.g. "P1Weak") when left empty.
	public string		HitTag		= "";
	public float		speed		= 60f;
	public float		bend		= 1f;
	public int			FXIndex		= -1;

	private EffectsController control;
	private bool		Initialized	= false;
	private float		progress;
	private float		duration;

	public EffectsController FXControl
	{
		get { return control; }
		set { control = value; }
	}

	public void Initialize()
	{
		if(target == null)
		{
			GameObject victim = GameObject.FindWithTag(targetTag);
			if(victim)
				target = victim.transform;
		}

		if(HitTag == "" && (tag.StartsWith("P1") || tag.StartsWith("P2")))
		{
			HitTag = tag.Substring(2);
		}

		transform.position	= pos;
		progress			= 0f;
		duration			= target ? Mathf.Max(Vector3.Distance(pos, target.position) / speed, 0.05f) : 0f;
		Initialized			= true;
	}

	private void OnDisable()
	{
		Initialized = false;
	}

	private void Update()
	{
		if(!Initialized)
			return;

		if(target == null)
		{
			gameObject.SetActive(false);
			return;
		}

		progress = Mathf.Clamp01(progress + Time.deltaTime / duration);
		// The arc is widest halfway and meets the target at the end.
		float arc = Mathf.Sin(progress * Mathf.PI) * bend;
		transform.position = Vector3.Lerp(pos, target.position, progress) + new Vector3(0f, ydir * arc, xdir * arc);

		if(progress >= 1f)
		{
			Initialized = false;
			if(control && FXIndex >= 0)
				control.PlayEffect(FXIndex, target.position);

			target.root.gameObject.SendMessage(HitTag + "Reaction", SendMessageOptions.DontRequireReceiver);
			gameObject.SetActive(false);
		}
	}
}
