/*
 * Shows the player's stats and coin reward after a battle, then leaves the results screen in a way
 * that depends on the game mode. OnEnable works out the reward, and Start fills the labels from
 * the player's sheet. Update redraws the coin total each frame; after StartTweenValue runs, it
 * adds the reward scaled by the tween's value. OnExit can be reached by Escape, by OnContinue or
 * by a direct call. It loads the next scene for the mode and credits the reward. OnUpgrade and
 * OnBack fade between the details and upgrades views.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterPanel : MonoBehaviour {
	// All of the panel's UI Labels
	public UILabel P1Name, P1Health, P1Level, P1Coin, P1Attack, P1Defense, P1Break;

	// Animation for 3D Animated Sprite
	public Animation P1Character;
	// P1 Type Icon
	public UISprite P1Type;

	// Status Progress Bars
	public UISlider P1AttackProgress, P1DefenseProgress, P1BreakProgress;

	// Tween for the Coin Label
	public TweenValue ValueTweener;

	// UI for Clicking on the Enemy
	public GameObject DetailsUI, UpgradesUI, LevelupUI, checkcontinue;

	// Hookup to the player variable
	CharacterSheet P1;

	// Tweening
	bool Tweening = false;
	int AddedCoins;

	// Local
	Localization loc;

	void OnEnable() {
		if (Localization.instance != null) {
			// Sets loc here, because Start calls loc.Get and would fail if loc had not been
			// assigned.
			OnLocalize(Localization.instance);
		}

		if (UpgradesUI)
			UpgradesUI.SetActive(false);
		if (LevelupUI)
			LevelupUI.SetActive(BattleController.Manager.levelGained);

		// A win pays the full coins and a loss pays half, rounded. For example, 15 coins on a loss
		// gives 7.5, which rounds to 8.
		AddedCoins = Mathf.RoundToInt(Game.CoinsGained * ((BattleController.HasWon) ? 1 : .5f));
	}

	public void OnLocalize(Localization locale) {
		if (locale) {
			loc = locale;
		}

		string newFont = loc.Get("Font");
		// Get returns the key itself when there is no entry, so "Font" means keep the current
		// font. Only the name, health and level labels are given the new font.
		if (newFont != "Font" && P1Name.font.name != newFont) {
			GameObject prefab = (GameObject) Resources.Load("Fonts/" + newFont, typeof(GameObject));
			P1Name.font = prefab.GetComponent<UIFont>();
			P1Health.font = prefab.GetComponent<UIFont>();
			P1Level.font = prefab.GetComponent<UIFont>();
		}
	}

	IEnumerator OnContinue() {
		checkcontinue.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		OnExit();
	}

	public void StartTweenValue() {
		ValueTweener.Play(true);
		Tweening = true;
	}

	System.Action BackFunction;

	public GameObject FreeOresBtn;

	void Start() {
		BackFunction = OnExit;
		P1 = Game.Manager.P1;
		string newText = loc.Get(P1.Name);
		if (newText != P1Name.text) {
			P1Name.text = newText;
		}
		
		// Local Text
		string healthText, levelText;
		healthText = loc.Get("Health");
		levelText = loc.Get("Level");
		
		// Local Stats
		P1Health.text = "[FFFFFF]" + healthText + "[-] " + P1.Health;
		P1Level.text = "[FFFFFF]" + levelText + "[-] " + P1.Level;
		P1Attack.text = P1.Attack + "";
		P1Defense.text = P1.Defense + "";
		P1Break.text = P1.Throw + "";
		
		// Status Bars
		P1AttackProgress.sliderValue = Mathf.InverseLerp(0, P1.Attack, P1.AttackExp);
		P1DefenseProgress.sliderValue = Mathf.InverseLerp(0, P1.Defense, P1.DefenseExp);
		P1BreakProgress.sliderValue = Mathf.InverseLerp(0, P1.Throw, P1.ThrowExp);

		Muneris.Takeover.Takeovers.ShowBuiltinUI = true;
		// Hides the free ores button when no offerwall is available.
		if(!Muneris.Takeover.Takeovers.HasTakeover("offerwall")){
			FreeOresBtn.SetActive(false);
		}
	}

	void Update() {
		if (!Tweening) {
			P1Coin.text = Mathf.RoundToInt(Game.Coins) + "";
		} else {
			// For example, 100 coins, a reward of 20 and a tween value of 0.5 show 110.
			P1Coin.text = Mathf.RoundToInt(Game.Coins + AddedCoins * ValueTweener.Value) + "";
		}
		
		// GET ME OUT
		if (Input.GetKeyDown(KeyCode.Escape) && !Game.Manager.isFading && !Game.Manager.isLoading && !Game.Manager.LoadingUI.activeSelf) {
			BackFunction();
		}
	}

	public void OnExit() {
		// Update Coins
		if (Tweening) {
			// Clearing the flag makes Update show the plain total once the reward has been added.
			Tweening = false;
		}

		if (Game.Mode == GameModes.Story) {
			// Story Stuff
			if (BattleController.HasWon) {
				Campaign.ProcessActions();
			}
			Game.Manager.LoadLevel(1);
		} else if (Game.Mode == GameModes.Multiplayer) {
			// Disconnect
			if (Network.peerType != NetworkPeerType.Disconnected)
				Network.Disconnect();
			Game.isConnected = false;
			Game.Manager.Disconnect();
		} else if (Game.Mode == GameModes.Local || Game.Mode == GameModes.Arcade) {
			Game.Manager.LoadLevel(4);
		} else if (Game.Mode == GameModes.Survival) {
			Game.Manager.LoadLevel(11);
		}

		// The reward is credited once per exit, after the scene change has been requested.
		Game.Manager.AddCoins(AddedCoins);
	}
	
	public void OnUpgrade() {
		// Pregenerated characters cannot open the upgrades view.
		if (Game.Manager.P1.Pregen) {
			return;
		}
		Game.Manager.FadeToObject(DetailsUI, UpgradesUI);
	}

	void FreeOres(){
		Muneris.AppEvent.AppEvents.Report("offerwall");
	}

	public void OnBack() {
		// update stats
		string healthText = loc.Get("Health");
		string levelText = loc.Get("Level");
		
		Game.Manager.FadeToObject(UpgradesUI, DetailsUI);
		
		// Refreshes the labels, since upgrades may have changed the stats.
		P1Health.text = "[FFFFFF]" + healthText + "[-] " + P1.Health;
		P1Level.text = "[FFFFFF]" + levelText + "[-] " + P1.Level;
		P1Attack.text = P1.Attack + "";
		P1Defense.text = P1.Defense + "";
		P1Break.text = P1.Throw + "";
	}
}
