using System;
using UnityEngine;

/// <summary>
/// Plays a fighter's animation groups on its legacy Animation and tells the battle when the clip
/// of the current step has ended.
/// </summary>
public class AnimationController : MonoBehaviour
{
	/// <summary>
	/// The clips of one group; PlayGroup picks one of them.
	/// </summary>
	[Serializable]
	public class ClipGroup
	{
		public AnimGroup	group;
		public string[]		clips;
	}

	public ClipGroup[]		groups;
	public string			idleClip	= "Idle";

	// Set by PlayGroup and kept until Reset(), so the battle starts each side once per step.
	public bool				isAnimating	= false;
	// Set when the clip of the step has ended.
	public bool				isDone		= false;
	public AnimGroup		CurrentAnim	= AnimGroup.Idle;

	private Animation		anim;
	private string			currentClip	= "";
	private bool			tracking	= false;
	private int				step		= 0;

	/// <summary>
	/// Counts the steps (calls of Reset), so a hit can tell whether it belongs to the same step.
	/// </summary>
	public int Step
	{
		get { return step; }
	}

	private void Awake()
	{
		anim = GetComponent<Animation>();
	}

	private void Start()
	{
		if(currentClip == "")
		{
			PlayClip(idleClip);
		}
	}

	private void Update()
	{
		if(currentClip != "" && anim != null && anim.IsPlaying(currentClip))
			return;

		// The clip has ended (or the group has none).
		if(tracking)
		{
			tracking	= false;
			isDone		= true;
		}

		if(currentClip == "")
			return;

		// Held poses stay until the battle plays the next group.
		if(CurrentAnim == AnimGroup.Block || CurrentAnim == AnimGroup.Fall || CurrentAnim == AnimGroup.Dazed || CurrentAnim == AnimGroup.Faint)
		{
			currentClip = "";
			return;
		}

		PlayClip(idleClip);
	}

	public void PlayGroup(AnimGroup group)
	{
		CurrentAnim = group;
		PlayClip(PickClip(group));

		// Tells only hint at the AI's move during Select; they are no step of the battle.
		if(group == AnimGroup.TellAttack || group == AnimGroup.TellBlock || group == AnimGroup.TellBreak)
		{
			tracking = false;
			return;
		}

		isAnimating	= true;
		isDone		= false;
		tracking	= true;
	}

	/// <summary>
	/// Plays a hit reaction. Outside a step (a late hit) it is only shown, so it does not hold up
	/// the next step.
	/// </summary>
	public void PlayReaction(AnimGroup group)
	{
		if(isAnimating)
		{
			PlayGroup(group);
		}
		else
		{
			PlayClip(PickClip(group));
		}
	}

	public void Reset()
	{
		isAnimating	= false;
		isDone		= false;
		tracking	= false;
		step++;
	}

	private string PickClip(AnimGroup group)
	{
		for(int i = 0; i < groups.Length; i++)
		{
			if(groups[i].group == group && groups[i].clips != null && groups[i].clips.Length > 0)
			{
				if(groups[i].clips.Length == 1)
					return groups[i].clips[0];

				return groups[i].clips[UnityEngine.Random.Range(0, groups[i].clips.Length)];
			}
		}
		return "";
	}

	private void PlayClip(string clip)
	{
		currentClip = clip;
		if(anim != null && clip != "")
		{
			anim.Play(clip);
		}
	}
}
