/*
 * Relays named calls from this object to the opposing player's HitReaction: a P1-tagged object
 * caches the HitReaction on the P2-tagged object, and the reverse for P2. Weak, Medium, Strong and
 * Low each send PlaySFX with 0 to this object's components, then call the matching reaction on
 * that opponent. OffShadow and OnShadow switch the Shadow renderer off or on when one is assigned.
 */
using UnityEngine;

public class AnimationEventReceiver : MonoBehaviour 
{
	private AnimationController	animator;
	private bool				test;
	private HitReaction			reaction;
	public ShadowProjector		shadow;
	public SkinnedMeshRenderer	Shadow;
	
	private void Awake()
	{
		animator = GetComponent<AnimationController>();
		test = (FindObjectOfType(typeof(BattleController)) == null);	
		
		if(tag == "P1" && GameObject.FindWithTag("P2"))
		{
			reaction = GameObject.FindWithTag("P2").GetComponent<HitReaction>();
		}
		
		if(tag == "P2" && GameObject.FindWithTag("P1"))
		{
			reaction = GameObject.FindWithTag("P1").GetComponent<HitReaction>();
		}
	}
	
	/// <summary>
	/// Repeating the lookup here finds an opponent that was created after this object's Awake ran.
	/// </summary>
	private void Start()
	{
		if(tag == "P1" && GameObject.FindWithTag("P2"))
		{
			reaction = GameObject.FindWithTag("P2").GetComponent<HitReaction>();
		}
		
		if(tag == "P2" && GameObject.FindWithTag("P1"))
		{
			reaction = GameObject.FindWithTag("P1").GetComponent<HitReaction>();
		}
	}
	
	/// <summary>
	/// Private and not called in this class, so these handlers are reached by name;
	/// DontRequireReceiver keeps PlaySFX silent when nothing handles it.
	/// </summary>
	private void Weak()
	{		
		SendMessage("PlaySFX", 0, SendMessageOptions.DontRequireReceiver);
		reaction.WeakReaction();
	}
	
	private void Medium()
	{
		SendMessage("PlaySFX", 0, SendMessageOptions.DontRequireReceiver);

		reaction.MediumReaction();
	}
	
	private void Strong()
	{
		SendMessage("PlaySFX", 0, SendMessageOptions.DontRequireReceiver);
	
		reaction.StrongReaction();
	}
	
	private void Low()
	{
		SendMessage("PlaySFX", 0, SendMessageOptions.DontRequireReceiver);
	
		reaction.LowReaction();
	}
	
	private void OffShadow()
	{
		if(Shadow)
		{
			Shadow.enabled = false;
		}
	}
	
	private void OnShadow()
	{
		if(Shadow)
		{
			Shadow.enabled = true;
		}
	}
}
