/*
 * Runs a scripted battle tutorial as a sequence of numbered states kept in Game.TutorialState.
 * OnNext advances the state on screen taps and on every battle update raised by the battle
 * controller. Update then shows the panel whose index matches the state, enables only the
 * colliders the player may use, and forces player and enemy moves in some steps. While a cinematic
 * is starting, Update and OnNext do nothing.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
	
	public GameObject[] Panels;
	public BoxCollider ScreenTap;
	public BoxCollider BtnAttack;
	public BoxCollider BtnDefend;
	public BoxCollider BtnThrow;
	public BoxCollider BtnSpecial;
	public BoxCollider Actions;
	/// <summary>
	/// The actions array needs at least nine entries, because the cases below use indices up to 8.
	/// </summary>
	public BoxCollider[] actions;
	public BattleController BattleControls;
	
	public BoxCollider pause;
	
	public GameObject AttackHelp;
	public GameObject DefenseHelp;
	public GameObject BreakHelp;
	
	float NextDelay;
	
	bool stateChanged;
	
	/// <summary>
	/// Holds the highest state already set up; Update applies a state's setup when the state first
	/// rises above it.
	/// </summary>
	public int PrevState = -1;
	
	void Awake () {
		// Resetting here puts the first state in place before Start and the first Update.
		Game.TutorialState = TutorialStates.Tutorial0;
	}
	
	void Start () {
		// OnDisable removes this subscription; without that, the battle controller would keep
		// calling OnNext after this object is disabled.
		BattleControls.OnBattleUpdate += OnNext;
		ScreenTap.enabled = false;
		Input.multiTouchEnabled = false;
	}
		
	void OnDisable () {
		BattleControls.OnBattleUpdate -= OnNext;
		BattleControls.enableBonus = false;
	}

	void UpdateTutorialState() {
	}
	
	void Update () {
		// The pause button is turned off every frame, including while a cinematic plays.
		pause.enabled = false;
		
		if(Cinematic.Manager.State == CinematicState.Start) return;
		
		BattleControls.enableBonus = false;
		
		// At state 27 the tutorial waits, doing nothing, until the battle returns to Select.
		if(Game.TutorialState == TutorialStates.Tutorial27 && BattleControls.isInitialized && BattleControls.BattleState != BattleStates.Select) return;
		
		// In states 9, 19 and 21, the code below keeps running every frame after setup, and the
		// state advances as soon as the battle reaches EndTurn. Every other state returns here
		// after its first frame, so its case runs only once.
		if(PrevState < (int)Game.TutorialState) PrevState = (int)Game.TutorialState;
		else {
			if(Game.TutorialState == TutorialStates.Tutorial9||
				Game.TutorialState == TutorialStates.Tutorial19 ||
				Game.TutorialState == TutorialStates.Tutorial21 ){
				
				if(BattleControls.BattleState == BattleStates.EndTurn){
					OnNext();
				} 
			}
			else return;
		}
		
		// The panel index equals the state's numeric value. States past the end of the array show
		// no panel, and empty slots are skipped.
		for(int i=0; i < Panels.Length; i++){
			if(Panels[i]) Panels[i].SetActive((int)Game.TutorialState == i);
		}
		
		switch(Game.TutorialState){
			case TutorialStates.Tutorial0:
			case TutorialStates.Tutorial1:
			case TutorialStates.Tutorial2:
			case TutorialStates.Tutorial4:
			case TutorialStates.Tutorial5:
				ScreenTap.enabled = true;
				Actions.enabled = false;
				break;
			case TutorialStates.Tutorial3:
				ScreenTap.enabled = false;
				Actions.enabled = true;
				break;
			case TutorialStates.Tutorial6:
				// Forced step: the EnemyAction message fixes the enemy's move to Break, and of the
				// attack choices and main buttons only actions[2] remains enabled.
				Actions.enabled = false;
				BattleControls.OnAttack();
				BattleControls.gameObject.SendMessage("EnemyAction", ActionTypes.Break, SendMessageOptions.DontRequireReceiver);
				actions[0].enabled = false;
				actions[1].enabled = false;
				actions[2].enabled = true;
				ScreenTap.enabled = false;
				BtnAttack.enabled = false;
				BtnDefend.enabled = false;
				BtnThrow.enabled = false;
				break;
			case TutorialStates.Tutorial7:
				// Same pattern as Tutorial6: a throw against an enemy Defend, with actions[3] left
				// as the enabled choice.
				BattleControls.OnThrow();
				BattleControls.gameObject.SendMessage("EnemyAction", ActionTypes.Defend, SendMessageOptions.DontRequireReceiver);
				ScreenTap.enabled = false;
				actions[0].enabled = false;
				actions[1].enabled = false;
				actions[2].enabled = false;
				actions[3].enabled = true;
				actions[4].enabled = false;
				actions[5].enabled = false;
				Actions.enabled = false;
				BtnAttack.enabled = false;
				BtnDefend.enabled = false;
				
				break;
			case TutorialStates.Tutorial8:
				// Same pattern again: a defence against an enemy Attack, with actions[6] left
				// enabled.
				BattleControls.OnDefend();
				BattleControls.gameObject.SendMessage("EnemyAction", ActionTypes.Attack, SendMessageOptions.DontRequireReceiver);
				ScreenTap.enabled = false;
				BtnAttack.enabled = false;
				BtnThrow.enabled = false;
				
				Actions.enabled = false;
				actions[3].enabled = false;
				actions[6].enabled = true;
				actions[7].enabled = false;
				actions[8].enabled = false;
				actions[4].enabled = false;
				actions[5].enabled = false;
				break;
			case TutorialStates.Tutorial9:
				// Closes the defend choice while this state waits for EndTurn above.
				actions[6].enabled = false;
				break;
			case TutorialStates.Tutorial10:
			case TutorialStates.Tutorial11:
			case TutorialStates.Tutorial12:
			case TutorialStates.Tutorial13:
			case TutorialStates.Tutorial14:
			case TutorialStates.Tutorial15:
				// Tap-through states turn off every action collider.
				ScreenTap.enabled = true;
				for(int i=0; i<actions.Length; i++){
					actions[i].enabled = false;
				}
				break;
			case TutorialStates.Tutorial16:
				// Tutorial16 first resets the action menu to category 0 and then repeats the
				// Tutorial8 defend setup; Tutorial17 below repeats it without the reset.
				BattleControls.actionControl.OnActionCategory(0);
				BattleControls.OnDefend();
				BattleControls.gameObject.SendMessage("EnemyAction", ActionTypes.Attack, SendMessageOptions.DontRequireReceiver);
				
				actions[6].enabled = true;
				actions[7].enabled = false;
				actions[8].enabled = false;
				actions[4].enabled = false;
				actions[5].enabled = false;
				
				ScreenTap.enabled = false;
				
				BtnAttack.enabled = false;
				BtnDefend.enabled = false;
				BtnThrow.enabled = false;
				break;
			case TutorialStates.Tutorial17:
				BattleControls.OnDefend();
				BattleControls.gameObject.SendMessage("EnemyAction", ActionTypes.Attack, SendMessageOptions.DontRequireReceiver);
				
				actions[6].enabled = true;
				actions[7].enabled = false;
				actions[8].enabled = false;
				actions[4].enabled = false;
				actions[5].enabled = false;
				
				ScreenTap.enabled = false;
				
				BtnAttack.enabled = false;
				BtnDefend.enabled = false;
				BtnThrow.enabled = false;
				break;
			case TutorialStates.Tutorial18:
				// Attack step against an enemy Defend, with all three attack choices open.
				BattleControls.OnAttack();
				BattleControls.gameObject.SendMessage("EnemyAction", ActionTypes.Defend, SendMessageOptions.DontRequireReceiver);
				ScreenTap.enabled = false;
				BtnAttack.enabled = false;
				BtnDefend.enabled = false;
				BtnThrow.enabled = false;
				actions[6].enabled = false;
				actions[0].enabled = true;
				actions[1].enabled = true;
				actions[2].enabled = true;
				break;
			case TutorialStates.Tutorial19:
				actions[0].enabled = false;
				actions[1].enabled = false;
				actions[2].enabled = false;
				ScreenTap.enabled = false;
				break;
			case TutorialStates.Tutorial20:
				ScreenTap.enabled = false;
				break;
			case TutorialStates.Tutorial21:
				ScreenTap.enabled = false;
				break;
			case TutorialStates.Tutorial22:
				// Marks the first mission's end dialogue and turns the screen tap back on.
				Game.DialogueState = DialogueStates.Mission1End;
				ScreenTap.enabled = true;
				break;
			default:
				break;
		}
	}
	
	public void OnNextPress(){
		if(Cinematic.Manager.State == CinematicState.Start) return;
		OnNext();
	}
	/// <summary>
	/// The state never advances from 23 or 26, whether OnNext is called by a tap or by a battle
	/// update.
	/// </summary>
	public void OnNext(){
		if(Cinematic.Manager.State == CinematicState.Start) return;
		if(Game.TutorialState == TutorialStates.Tutorial23 || Game.TutorialState == TutorialStates.Tutorial26) return;
		// Adding 1 relies on the tutorial states being declared as consecutive enum values.
		Game.TutorialState = Game.TutorialState + 1;
		Debug.Log("NEW STATE: "+Game.TutorialState+ " in "+BattleController.Manager.BattleState);
	}
	
}
