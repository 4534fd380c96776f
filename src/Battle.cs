/*
 * Holds one battle-state object that is found in the scene, loaded from a Resources prefab, or
 * built empty. Listeners subscribe to state changes through OnChangeState, and UI scripts pass the
 * player's chosen actions to it through AddAction.
 */
using UnityEngine;

public class Battle : MonoBehaviour{
	
	public delegate void battleMode(BattleStates battleState);
	public event battleMode	OnChangeState;
	
	public BattleStates BattleState;
	
	static Battle instance = null;
	
	/// <summary>
	/// The lookup tries four sources in order: the cached instance, a scene search, the prefab at
	/// System/Battle Manager, and finally a new empty object. The catch handles a failed prefab
	/// load, because Instantiate throws when the loaded prefab is null.
	/// </summary>
	public static Battle Manager {
		get { 
			if (instance == null) instance = (Battle) FindObjectOfType(typeof (Battle));
			if (instance == null) {
				Debug.LogWarning("Battle Manager not found! Instantiating from resources.");
				try {
					GameObject go = (GameObject)Instantiate(Resources.Load("System/Battle Manager"));
					go.name = "Battle Manager";
					instance = go.GetComponent<Battle>();
				} catch {
					Debug.LogWarning("Battle Manager not found in resources! Creating new instance.");
					GameObject go = new GameObject();
					instance = go.AddComponent<Battle>();
					go.name = "Battle Manager";
				}
			}
			
			return instance;
		}
	}
	
	void Awake () {
		instance = this;
	}
	
	void OnApplicationQuit() {
		instance = null;
	}
	
	/// <summary>
	/// The state is stored before the event is raised, so handlers that read BattleState already
	/// see the new value.
	/// </summary>
	public void UpdateState(BattleStates bstate) {		
		BattleState = bstate;
		if(OnChangeState != null)	OnChangeState(BattleState);
	}
	
	public void AddAction(ActionTypes iVal) {
		if(Game.Mode == GameModes.Multiplayer){
			
		}
	}
	
	
}
