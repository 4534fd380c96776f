/*
 * Binds one survival map node to the entry at nodeIndex in the survival manager's node list or
 * reward list; nodeType chooses which list. On enable it shows lock and check markers from that
 * entry's Unlocked and Finished flags, and reward nodes also show their localized coin value.
 * Entering an enemy node records the node and its arena for the battle, and claiming a reward
 * processes it.
 */
using UnityEngine;

public class SurvivalNodeController : MonoBehaviour {
	public SurvivalNodeTypes nodeType;
	public int nodeIndex;
	public UILabel Count;
	public GameObject Lock;
	public GameObject Check;
	
	SurvivalNode Node;
	SurvivalReward Reward;
	
	string LocCoins;
	UITweener RewardTweener;
	
	void Start(){
		// Only the matching fields are set: Node for enemy nodes, and Reward plus RewardTweener
		// for reward nodes. OnEnter therefore depends on an enemy node, and OnGetReward on a
		// reward node.
		switch(nodeType){
			case SurvivalNodeTypes.Enemy:
				Node = Survival.Manager.Nodes[nodeIndex];
				Count.text = Node.EnemyCount.ToString();
				break;
			case SurvivalNodeTypes.Reward:
				Reward = Survival.Manager.Rewards[nodeIndex];
				RewardTweener = Count.gameObject.GetComponent<UITweener>();
				if(Survival.Manager.Rewards[nodeIndex].Finished) RewardTweener.Play(true);
				break;
		}

	}
		
	void OnEnable(){
		bool locked = false;
		switch(nodeType){
			case SurvivalNodeTypes.Enemy:
				locked = !Survival.Manager.Nodes[nodeIndex].Unlocked;
				// Locked enemy nodes hide their count, and show it again once unlocked.
				Count.enabled = !locked;
				if(Lock) Lock.SetActiveRecursively(locked);
				if(Check) Check.SetActiveRecursively(Survival.Manager.Nodes[nodeIndex].Finished);
				break;
			case SurvivalNodeTypes.Reward:
				locked = !Survival.Manager.Rewards[nodeIndex].Unlocked;
				if(Lock) Lock.SetActiveRecursively(locked);
				if(Check) Check.SetActiveRecursively(Survival.Manager.Rewards[nodeIndex].Finished);
				break;
			
		}
	
		if(Localization.instance != null) OnLocalize(Localization.instance);
	}

	public void OnLocalize (Localization loc) {
		if(nodeType == SurvivalNodeTypes.Reward){
			string fontName = loc.Get("Font");
			
			if(fontName != "Font" && Count.font.name != fontName){
				GameObject go = Resources.Load("Fonts/"+fontName, typeof(GameObject)) as GameObject;
				Count.font = go.GetComponent<UIFont>();
			}
			
			LocCoins = loc.Get("Coins");
			
			// For example, a CoinValue of 50 with "Coins" localized as "Coins" shows "+50" on one
			// line and "Coins!" on the next.
			Count.text = "+"+Survival.Manager.Rewards[nodeIndex].CoinValue+"\n"+LocCoins+"!";
		}
	}
	
	public void OnEnter(){
		Game.Manager.PlayButton();
		Survival.CurrentNodeProgress = 1;
		NGUITools.Broadcast("OnCharacterSelect");
		Game.BattleArena = Arena.Manager.GetArena(Node.ArenaIndex);
		Survival.CurrentNodeIndex = nodeIndex;
	}
	
	public void OnGetReward(){
		Game.Manager.PlayButton();
		// A reward already marked Finished is skipped, so tapping it again only plays the button
		// sound.
		if(!Survival.Manager.Rewards[nodeIndex].Finished ){
			RewardTweener.Play(true);
			Survival.Manager.ProcessReward(nodeIndex);
			// A locked reward is not paid, so it gets no check.
			if(Check) Check.SetActiveRecursively(Survival.Manager.Rewards[nodeIndex].Finished);
		}
	}
	
}
