using UnityEngine;

/// <summary>
/// Takes the opponent's hits: lands the pending damage of the step and plays the flinch. Reached
/// from the opponent's animation events and from projectiles ("<HitTag>Reaction").
/// </summary>
public class HitReaction : MonoBehaviour
{
	// Tag of the opponent.
	public string				hitTag;

	private AnimationController	animator;
	private int					hitStep		= -1;

	private void Awake()
	{
		animator = GetComponent<AnimationController>();
	}

	public void WeakReaction()
	{
		React(AnimGroup.FallFlinch);
	}

	public void MediumReaction()
	{
		React(AnimGroup.FallFlinch);
	}

	public void StrongReaction()
	{
		React(AnimGroup.Fall);
	}

	public void LowReaction()
	{
		React(AnimGroup.FallFlinch);
	}

	private void React(AnimGroup flinch)
	{
		// A move may hit several times (blows, missiles); its damage lands once per step. It is
		// applied before the flinch, since ApplyDamage looks for a Block.
		BattleController battle = (BattleController)FindObjectOfType(typeof(BattleController));
		int current = animator ? animator.Step : hitStep + 1;
		if(battle && current != hitStep)
		{
			hitStep = current;
			battle.ApplyDamage();
		}

		if(!animator)
			return;

		if(animator.CurrentAnim == AnimGroup.Block || animator.CurrentAnim == AnimGroup.BlockFlinch)
		{
			animator.PlayReaction(AnimGroup.BlockFlinch);
		}
		else
		{
			animator.PlayReaction(flinch);
		}
	}
}
