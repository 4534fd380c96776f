/*
 * Handles the battle HUD: health bars and HP labels for both players, plus three action menus that
 * open and close through tweens. Each action handler records its action through
 * Battle.Manager.AddAction, hides the special button, and toggles the menu that action belongs to.
 */
using UnityEngine;

public class UIController : MonoBehaviour {
	
	public UISlider P1HealthBar;
	public UISlider P2HealthBar;
	public UISprite P1SpecialBar;
	public UISprite P2SpecialBar;
	
	public UILabel P1HP;
	public UILabel P2HP;
	
	public UILabel P1Name;
	public UILabel P2Name;
	public UISprite P1Portrait;
	public UISprite P2Portrait;
	public UISprite P1Type;
	public UISprite P2Type;
	
	public UILabel TurnCounter;
	
	public UISprite BtnAttack;
	public UISprite BtnDefend;
	public UISprite BtnThrow;
	
	public TweenScale AttackActions;
	public TweenScale DefenseActions;
	public TweenScale BreakActions;
	
	/// <summary>
	/// Each flag is passed as the tween's forward argument and then flipped, so successive calls
	/// alternate direction, starting with false.
	/// </summary>
	bool AttackOpen;
	bool DefenseOpen;
	bool BreakOpen;
	
	public Transform SpecialButton;
	
	void Start () {
	
	}
	
	public void Initialize(){
	}
	
	void UpdateP1Health(){
		// InverseLerp maps current health to a clamped fraction of the maximum. A maximum of 200
		// and current health of 50 give 0.25; values above the maximum give 1, values below 0 give
		// 0, and a maximum of 0 gives 0.
		float fraction = Mathf.InverseLerp(0, Game.Manager.P1.Health, Game.Manager.P1Health);
		
		// The label is rewritten only when the bar value changes, and it shows health rounded up,
		// so 49.2 reads "HP: 50".
		if(fraction != P1HealthBar.sliderValue){
			P1HealthBar.sliderValue = fraction;
			P1HP.text = "HP: "+Mathf.Ceil(Game.Manager.P1Health);
		}
	}
	void UpdateP2Health(){
		// Mirrors UpdateP1Health for the second player's health, maximum and widgets.
		float fraction = Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health);
		
		if(fraction != P2HealthBar.sliderValue){
			P2HealthBar.sliderValue = fraction;
			P2HP.text = "HP: "+Mathf.Ceil(Game.Manager.P2Health);
		}
	}
	
	void OnSpecial(){
		Battle.Manager.AddAction(ActionTypes.Special);
		SpecialButton.gameObject.SetActive(false);
	}
	void OnChargeAttack(){
		// Charge, fast and normal attacks all toggle the attack menu after recording their action;
		// break actions toggle the break menu, and block, counter and taunt toggle the defence
		// menu.
		Battle.Manager.AddAction(ActionTypes.ChargeAttack);
		SpecialButton.gameObject.SetActive(false);
		OnAttack();
	}
	void OnFastAttack(){
		Battle.Manager.AddAction(ActionTypes.FastAttack);
		SpecialButton.gameObject.SetActive(false);
		OnAttack();
	}	
	void OnNormalAttack(){
		Battle.Manager.AddAction(ActionTypes.Attack);
		SpecialButton.gameObject.SetActive(false);
		OnAttack();
	}
	void OnDamageBreak(){
		Battle.Manager.AddAction(ActionTypes.DamageBreak);
		SpecialButton.gameObject.SetActive(false);
		OnThrow();
	}
	void OnHealthBreak(){
		Battle.Manager.AddAction(ActionTypes.HealthBreak);
		SpecialButton.gameObject.SetActive(false);
		OnThrow();
	}
	void OnNormalBreak(){
		Battle.Manager.AddAction(ActionTypes.Break);
		SpecialButton.gameObject.SetActive(false);
		OnThrow();
	}
	void OnBlock(){
		Battle.Manager.AddAction(ActionTypes.Defend);
		SpecialButton.gameObject.SetActive(false);
		OnDefend();
	}
	void OnCounter(){
		Battle.Manager.AddAction(ActionTypes.Counter);
		SpecialButton.gameObject.SetActive(false);
		OnDefend();
	}
	void OnTaunt(){
		Battle.Manager.AddAction(ActionTypes.Taunt);
		SpecialButton.gameObject.SetActive(false);
		OnDefend();
	}
	
	void OnAttack(){
		AttackActions.Play(AttackOpen);
		AttackOpen = !AttackOpen;
	}
	
	void OnDefend(){
		DefenseActions.Play(DefenseOpen);
		DefenseOpen = !DefenseOpen;
	}
	void OnThrow(){
		BreakActions.Play(BreakOpen);
		BreakOpen = !BreakOpen;
	}
	
}
