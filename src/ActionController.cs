/*
 * Runs a battle action menu made of one category tween and an array of action tweens.
 * OnActionCategory toggles the category tween and acts only in the Select state. It keeps the
 * toggle state in the param of the first target of the sibling UIButtonEvent. OnAction plays the
 * chosen action tween in reverse, plays the rest forward and tracks the chosen index in
 * currentCategory, where -1 means none.
 */
using UnityEngine;



public class ActionNode {

}

public class ActionController : MonoBehaviour {
	public UITweener actionCategory;
	public UITweener[] action;
	private UIButtonEvent categoryEvent;
	
	
	public int currentCategory = -1;
	
	void Awake(){
		categoryEvent = GetComponent<UIButtonEvent>();
		categoryEvent.targets[0].param= 0;
	}
	
	public void OnActionCategory (int i)
	{
		if (Game.Mode == GameModes.Multiplayer)
		{
			if (!BattleController.Manager.EnemyReadyForNextRound)
			{
				return;
			}
		}


		if (Game.Mode == GameModes.Multiplayer && i == 0 && BattleController.P1Action[0] == ActionTypes.Special)
		{
			return;
		}
		
		if (BattleController.Manager.BattleState == BattleStates.Action ||
			BattleController.Manager.BattleState != BattleStates.Select)
		{
			return;
		}
		// A stored 1 means the last toggle used i == 0, so the tracked action is played forward
		// and tracking is cleared first.
		if (categoryEvent.targets[0].param == 1)
		{
			
			for (int ix=0;ix<action.Length;ix++)
			{
				if (currentCategory == ix)
				{
					action[ix].Play(true);
				}
			}
			
			BattleController.Manager.CloseActions();
			currentCategory = -1;


		}
		actionCategory.Play(i == 0);

		if(i == 0){
			if(Game.TutorialState == TutorialStates.Tutorial3){
				BattleController.Manager.OnUIUpdate();
			}
		}

		categoryEvent.targets[0].param = (i == 0) ? 1 : 0;
		
		
		
	}
	
	public void OnCategory (int i)
	{
		
		currentCategory = i;
	}
	
	public void OnAction (int i)
	{
		if (currentCategory == i)
		{
			action[i].Play(true);
			currentCategory = -1;
			
		}
		else
		{
			for (int j=0;j<action.Length;j++)
			{
				if (i == j)
				{
					currentCategory = i;
					action[j].Play(false);
				}
				else
				{
					action[j].Play(true);
				}
			}
		}
	}
	
	

}
