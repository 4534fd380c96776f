/*
 * Holds the story-mode missions and their nodes, saves and restores their unlocked and finished
 * flags through ArrayPrefs, and applies the actions a node lists when it ends. Awake restores the
 * saved state before any debug unlock runs, and OnApplicationQuit writes the state back. The
 * parameterless ProcessActions works on the static CurrentMission, CurrentNode and their indices,
 * which must be set first. It also saves after unlocks and reports progress app events, while the
 * Muneris takeover callbacks only log.
 */
using UnityEngine;

public class Campaign : MonoBehaviour, Muneris.IMunerisCallback, Muneris.Takeover.ITakeoverCallback {
	public CampaignEntry[] Missions;
	/// <summary>
	/// These are set outside this class and are read only by the parameterless ProcessActions,
	/// together with the two indices below.
	/// </summary>
	public static CampaignEntry CurrentMission;
	public static CampaignNode CurrentNode;
	public static int CurrentMissionIndex;
	public static int CurrentNodeIndex;

	/// <summary>
	/// Set to true when a mission ends; nothing in this class clears it.
	/// </summary>
	public static bool DisplayAd = false;
	
	// DEBUG
	public bool debug = false;

	
	private static Campaign instance = null;
	/// <summary>
	/// Lookup order is the cached instance, then a scene search, then the Resources prefab, then a
	/// new GameObject if loading the prefab throws.
	/// </summary>
	public static Campaign Manager{
		get{
			if(instance == null) instance = (Campaign)FindObjectOfType(typeof(Campaign));
			if(instance == null) {
				Debug.LogWarning("Campaign Manager not found! Instantiating from resources.");
				try{
					GameObject tObj = (GameObject)Instantiate(Resources.Load("System/Campaign Manager"));
					tObj.name = "Campaign Manager";
					instance = tObj.GetComponent<Campaign>();
				}catch{
					Debug.LogWarning("Campaign Manager not found in resources! Creating new instance.");
					GameObject tObj = new GameObject();
					instance = tObj.AddComponent<Campaign>();
					tObj.name = "Campaign Manager";
				}
			}
			return instance;
		}	
	}
	
	#region UNITY EVENTS
	
	void Awake(){
		if(instance == null) instance = (Campaign)FindObjectOfType(typeof(Campaign));
		
		// Keeps this object across scene loads so that the mission state loaded here stays in
		// memory.
		DontDestroyOnLoad(instance);
		// Loading runs before the debug loop, so debug unlocks override the saved flags in memory
		// and are written out at the next save.
		LoadMissionStates();
		
		Muneris.Takeover.Takeovers.ShowBuiltinUI = true;
		
		// DEBUG
		if(debug)
		{
			foreach(CampaignEntry entry in Missions)
			{
				entry.Unlocked = true;
				foreach(CampaignNode node in entry.Nodes)
				{
					node.Unlocked = true;
				}
			}
		}
	}
	
	void OnApplicationQuit(){
		// Save game on exit
		Manager.SaveMissionStates();			
		
		instance = null;		
		
		System.Array.Clear(Missions, 0, Missions.Length);	
	}
	#endregion
	
	#region PUBLIC METHODS
	/// <summary>
	/// Runs the end actions of an explicit mission and node. Unlike the parameterless overload, it
	/// does not save, report events or handle EndMission.
	/// </summary>
	static public void ProcessActions(int iMission, int iNode){
		
		NodeEndAction[] actions = Manager.Missions[iMission].Nodes[iNode].nodeEndActions;
		
		for(int action=0; action<actions.Length; action++){
			switch(actions[action].Action){
				case NodeEndActions.MapState:
					// Parameter is cast straight to the enum, so its meaning depends on the
					// action: a state value here, a level for Level, and a node index for the two
					// unlock actions.
					Game.MapState = (MapStates)actions[action].Parameter;
					break;
				
				case NodeEndActions.DialogueState:
					Game.DialogueState = (DialogueStates)actions[action].Parameter;
					break;
				
				case NodeEndActions.Level:
					Game.Manager.LoadLevel(actions[action].Parameter);
					break;
				
				case NodeEndActions.UnlockNode:
					Manager.Missions[iMission].Nodes[actions[action].Parameter].Unlocked = true;
					break;
				
				case NodeEndActions.UnlockNext:
					// UnlockNext uses the following mission's node list. It throws if iMission is
					// the last mission.
					Manager.Missions[iMission + 1].Nodes[actions[action].Parameter].Unlocked = true;
					break;
			}
		}
	}
	
	static public void ProcessActions(){

		// Requires CurrentNode and CurrentMission to be set. Each unlock below is saved
		// immediately.
		NodeEndAction[] actions = CurrentNode.nodeEndActions;
		
		for(int action=0; action<actions.Length; action++){
			switch(actions[action].Action){
				case NodeEndActions.MapState:
					
					Game.MapState = (MapStates)actions[action].Parameter;
					
					break;
				
				case NodeEndActions.DialogueState:
					
					Game.DialogueState = (DialogueStates)actions[action].Parameter;
					
					break;
				
				case NodeEndActions.Level:

					Game.Manager.LoadLevel(actions[action].Parameter);
					
					break;
				
				case NodeEndActions.UnlockNode:				

					CurrentMission.Nodes[actions[action].Parameter].Unlocked = true;
					Manager.SaveMissionStates();
					
					// The indices are zero-based, so these events fire after the first node of the
					// second mission and of the first mission.
					if(CurrentMissionIndex == 1 && CurrentNodeIndex == 0){
						Muneris.AppEvent.AppEvents.Report("finish3rdmatch");
					}

					if(CurrentMissionIndex == 0 && CurrentNodeIndex == 0){
						Muneris.AppEvent.AppEvents.Report("Defeat_the_first_alien_on_Story_Mode");
					}
					break;
				
				case NodeEndActions.UnlockNext:	

					Manager.Missions[CurrentMissionIndex + 1].Nodes[actions[action].Parameter].Unlocked = true;
					Manager.SaveMissionStates();
					break;
				
				case NodeEndActions.EndMission:
					
					// Here Parameter is a mission index, not a node index. The MissionsCompleted
					// count in PlayerPrefs goes up by one each time this runs, even for a mission
					// that is already finished.
					Manager.Missions[actions[action].Parameter].Finished = true;	
					Manager.SaveMissionStates();			

					Debug.Log ("FINISHED MISSION");
					DisplayAd = true;
					PlayerPrefs.SetInt("MissionsCompleted", PlayerPrefs.GetInt("MissionsCompleted", 0) + 1);

					if(CurrentMissionIndex == 0){
						Muneris.AppEvent.AppEvents.Report("Finish_the_War_Begins_Mission");		
					}else if(CurrentMissionIndex == 1){
						Muneris.AppEvent.AppEvents.Report("Finish_the_Strike_Two_Mission");
					}else if(CurrentMissionIndex == 2){
						Muneris.AppEvent.AppEvents.Report("Finish_The_Council_Mission");
					}
					break;		
				}
		}		
    }
	
	public void SaveMissionStates(){
		// Writes four keys per mission, with node flags stored as floats of 1 or 0. For example,
		// mission 2 uses Mission2Unlocked, Mission2Finished, Mission2NodesUnlocked and
		// Mission2NodesFinished.
		for(int iMission = 0; iMission < Missions.Length; iMission++){
			// SAVE MISSION VARIABLES
			ArrayPrefs.SetBool ("Mission" + iMission + "Unlocked", Missions[iMission].Unlocked);
			ArrayPrefs.SetBool ("Mission" + iMission + "Finished", Missions[iMission].Finished);
			
			// Grab active state from game
			float[] nodeFlags = new float[Missions[iMission].Nodes.Length];
			for(int iNode = 0; iNode < Missions[iMission].Nodes.Length; iNode++){
				nodeFlags[iNode] = Missions[iMission].Nodes[iNode].Unlocked == true ? 1 : 0 ;
			}
			ArrayPrefs.SetFloatArray("Mission" + iMission + "NodesUnlocked", nodeFlags);
			
			// Grab finished states from game
			for(int iNode = 0; iNode < Missions[iMission].Nodes.Length; iNode++){
				nodeFlags[iNode] = Missions[iMission].Nodes[iNode].Finished == true ? 1 : 0;
			}
			ArrayPrefs.SetFloatArray("Mission" + iMission + "NodesFinished", nodeFlags);
		}
	}
	
	public void LoadMissionStates(){
		// For each key, a missing entry is seeded from the scene's values, and an existing entry
		// replaces the in-memory value. Presence is checked with SecurePrefs, while reads and
		// writes go through ArrayPrefs.
		for(int iMission = 0; iMission < Missions.Length; iMission++){
			// LOAD MISSION VARIABLES	
			if(!SecurePrefs.HasKey ("Mission" + iMission + "Unlocked")){
				// If a variable does not exist, default to state in game
				ArrayPrefs.SetBool ("Mission" + iMission + "Unlocked", Missions[iMission].Unlocked);
			}else{
				// Try to load it from prefs
				Missions[iMission].Unlocked = ArrayPrefs.GetBool ("Mission" + iMission + "Unlocked");
			}

			if(!SecurePrefs.HasKey ("Mission" + iMission + "Finished")){
				// If a variable does not exist, default to state in game
				ArrayPrefs.SetBool ("Mission" + iMission + "Finished", Missions[iMission].Finished);
			}else{
				// Try to load it from prefs
				Missions[iMission].Finished = ArrayPrefs.GetBool ("Mission" + iMission + "Finished");
			}

			
			// Grab active state from game
			float[] nodeFlags = new float[Missions[iMission].Nodes.Length];
			if(!SecurePrefs.HasKey ("Mission" + iMission + "NodesUnlocked")){
				// If a variable does not exist, default to state in game
				for(int iNode = 0; iNode < Missions[iMission].Nodes.Length; iNode++){
					nodeFlags[iNode] = Missions[iMission].Nodes[iNode].Unlocked == true ? 1 : 0 ;
				}
				ArrayPrefs.SetFloatArray("Mission" + iMission + "NodesUnlocked", nodeFlags);
			}else{
				// Try to load it from prefs
				nodeFlags = ArrayPrefs.GetFloatArray("Mission" + iMission + "NodesUnlocked");
				for(int iNode = 0; iNode < Missions[iMission].Nodes.Length; iNode++){
					// Only a stored value of exactly 1 counts as true. The stored array is read
					// for as many entries as the mission currently has nodes.
					Missions[iMission].Nodes[iNode].Unlocked = nodeFlags[iNode] == 1 ? true : false;
				}
			}
			
			// Grab finished states from game
			if(!SecurePrefs.HasKey ("Mission" + iMission + "NodesFinished")){
				// If a variable does not exist, default to state in game
				for(int iNode = 0; iNode < Missions[iMission].Nodes.Length; iNode++){
					nodeFlags[iNode] = Missions[iMission].Nodes[iNode].Finished == true ? 1 : 0;
				}
				ArrayPrefs.SetFloatArray("Mission" + iMission + "NodesFinished", nodeFlags);
			}else{
				// Try to load it from prefs
				nodeFlags = ArrayPrefs.GetFloatArray("Mission" + iMission + "NodesFinished");
				for(int iNode = 0; iNode < Missions[iMission].Nodes.Length; iNode++){
					Missions[iMission].Nodes[iNode].Finished = nodeFlags[iNode] == 1 ? true : false;
				}
			}			
		}
	}
	#endregion PUBLIC METHODS

	#region Muneris Callbacks
	/// <summary>
	/// The takeover callbacks only log the event name; none of them changes game state.
	/// </summary>
	public void OnTakeoverRequestStart(Muneris.Takeover.TakeoverEvent takeoverEvent)
	{
		Debug.Log("Muneris takeover Start Callback: " + takeoverEvent.Event);
	}
	
	public void OnTakeoverLoaded(Muneris.Takeover.TakeoverEvent takeoverEvent)
	{
		Debug.Log("Muneris takeover Loaded Callback: " + takeoverEvent.Event);
	}
	
	public void OnTakeoverDismiss(Muneris.Takeover.TakeoverEvent takeoverEvent)
	{
		Debug.Log("Muneris takeover Dismissed Callback: " + takeoverEvent.Event);
	}
	
	public void OnTakeoverFail(Muneris.Takeover.TakeoverEvent takeoverEvent, Muneris.MunerisException munerisException)
	{
		Debug.Log("Muneris takeover Failed Callback: " + takeoverEvent.Event);
	}
	
	public void OnTakeoveRequestEnd(Muneris.Takeover.TakeoverEvent takeoverEvent)
	{
		Debug.Log("Muneris takeover End Callback: " + takeoverEvent.Event);
	}	
	#endregion
}
