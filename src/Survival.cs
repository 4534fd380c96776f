using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Survival mode: gauntlets of enemies fought in a row (Nodes) and coin rewards they unlock. The
/// unlocked/finished flags are saved under "SurvivalNodes…" and "SurvivalRewards…" keys.
/// </summary>
public class Survival : MonoBehaviour
{
	public SurvivalNode[] Nodes;
	public SurvivalReward[] Rewards;
	
	public static int CurrentNodeIndex;
	/// <summary>
	/// Which enemy of the current node is being fought, from 1 to the node's EnemyCount.
	/// </summary>
	public static int CurrentNodeProgress;
	
	private static Survival instance = null;
	public static Survival Manager{
		get{
			// Lookup order is the scene first, then the "System/Survival Manager" resource, then a
			// bare new component with no nodes.
			if(instance == null) instance = (Survival)FindObjectOfType(typeof(Survival));
			if(instance == null) {
				Debug.LogWarning("Survival Manager not found! Instantiating from resources.");
				try{
					GameObject tObj = (GameObject)Instantiate(Resources.Load("System/Survival Manager"));
					tObj.name = "Survival Manager";
					instance = tObj.GetComponent<Survival>();
				}catch{
					Debug.LogWarning("Survival Manager not found in resources! Creating new instance.");
					GameObject tObj = new GameObject();
					instance = tObj.AddComponent<Survival>();
					tObj.name = "Survival Manager";
				}
			}
			return instance;
		}
	}
	
	#region UNITY EVENTS
	
	void Awake(){
		if(instance == null) instance = (Survival)FindObjectOfType(typeof(Survival));
		
		DontDestroyOnLoad(instance);
		LoadStates();
	}
	
	void OnApplicationQuit(){
		Manager.SaveStates();
		instance = null;
	}
	#endregion
	
	#region PUBLIC METHODS
	/// <summary>
	/// Sets P2 to the current enemy. Enemies go round the roster starting after the node's index,
	/// skipping the player's fighter, and each is one level above the last: enemy n of node i is
	/// at level i + n. For example node 0 starts at level 1, node 2's third enemy is level 5.
	/// </summary>
	public void AssignEnemy(){
		List<CharacterSheet> roster = Character.Manager.Characters;
		if(roster.Count == 0) return;
		
		int index = (CurrentNodeIndex + CurrentNodeProgress) % roster.Count;
		if(index == Game.P1Index && roster.Count > 1) index = (index + 1) % roster.Count;
		
		int level = CurrentNodeIndex + CurrentNodeProgress;
		Game.P2Index = index;
		Game.Manager.P2 = roster[index].GenerateCharacter(level, level);
	}
	
	/// <summary>
	/// Called after the last enemy of the current node is beaten: marks the node finished, runs
	/// its end actions (or unlocks the next node and the reward of the same index) and saves.
	/// </summary>
	public void ProcessNodeResults(){
		SurvivalNode node = Nodes[CurrentNodeIndex];
		node.Finished = true;
		
		if(node.nodeEndActions == null || node.nodeEndActions.Length == 0){
			if(CurrentNodeIndex + 1 < Nodes.Length) Nodes[CurrentNodeIndex + 1].Unlocked = true;
			if(CurrentNodeIndex < Rewards.Length) Rewards[CurrentNodeIndex].Unlocked = true;
		}else{
			foreach(SurvivalNodeEndAction action in node.nodeEndActions){
				switch(action.Action){
					case SurvivalNodeEndActions.UnlockNode:
						Nodes[action.ActionParameter].Unlocked = true;
						break;
					case SurvivalNodeEndActions.UnlockReward:
						Rewards[action.ActionParameter].Unlocked = true;
						break;
				}
			}
		}
		SaveStates();
	}
	
	/// <summary>
	/// Pays an unlocked reward's coins once and marks it finished; anything else is ignored.
	/// </summary>
	public void ProcessReward(int iVal){
		SurvivalReward reward = Rewards[iVal];
		if(!reward.Unlocked || reward.Finished) return;
		
		reward.Finished = true;
		Game.Manager.AddCoins(reward.CoinValue);
		SaveStates();
	}
	
	public void SaveStates(){
		float[] flags = new float[Nodes.Length];
		for(int i = 0; i < Nodes.Length; i++) flags[i] = Nodes[i].Unlocked ? 1 : 0;
		ArrayPrefs.SetFloatArray("SurvivalNodesUnlocked", flags);
		
		flags = new float[Nodes.Length];
		for(int i = 0; i < Nodes.Length; i++) flags[i] = Nodes[i].Finished ? 1 : 0;
		ArrayPrefs.SetFloatArray("SurvivalNodesFinished", flags);
		
		flags = new float[Rewards.Length];
		for(int i = 0; i < Rewards.Length; i++) flags[i] = Rewards[i].Unlocked ? 1 : 0;
		ArrayPrefs.SetFloatArray("SurvivalRewardsUnlocked", flags);
		
		flags = new float[Rewards.Length];
		for(int i = 0; i < Rewards.Length; i++) flags[i] = Rewards[i].Finished ? 1 : 0;
		ArrayPrefs.SetFloatArray("SurvivalRewardsFinished", flags);
	}
	
	/// <summary>
	/// Saved flags overwrite the data's flags by index; with no save the data's flags stand.
	/// </summary>
	public void LoadStates(){
		float[] flags = LoadFlags("SurvivalNodesUnlocked");
		for(int i = 0; i < Nodes.Length && i < flags.Length; i++) Nodes[i].Unlocked = flags[i] == 1;
		
		flags = LoadFlags("SurvivalNodesFinished");
		for(int i = 0; i < Nodes.Length && i < flags.Length; i++) Nodes[i].Finished = flags[i] == 1;
		
		flags = LoadFlags("SurvivalRewardsUnlocked");
		for(int i = 0; i < Rewards.Length && i < flags.Length; i++) Rewards[i].Unlocked = flags[i] == 1;
		
		flags = LoadFlags("SurvivalRewardsFinished");
		for(int i = 0; i < Rewards.Length && i < flags.Length; i++) Rewards[i].Finished = flags[i] == 1;
	}
	#endregion
	
	float[] LoadFlags(string key){
		if(!SecurePrefs.HasKey(key)) return new float[0];
		float[] flags = ArrayPrefs.GetFloatArray(key);
		return flags != null ? flags : new float[0];
	}
}
