using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SurvivalTests
{
	static void Settle()
	{
		Host.RunUntil(() => !Game.Manager.isFading && !Game.Manager.isLoading, 30f);
	}

	static SurvivalController map;

	/// <summary>Level 11's survival map.</summary>
	static void Map()
	{
		map = Scenes.SurvivalMap();
		Host.Frame();
	}

	/// <summary>A button of the map by its path: "Survival Map/Enemy 0", "Character Select/USA Mech", "Ready Go/Go".</summary>
	static GameObject Btn(string path) { return map.transform.Find(path).gameObject; }

	static List<string> log;

	/// <summary>Level 11 loaded in survival mode with its screen; the enemies' health lowered in the roster data the game reads.</summary>
	static void Start(string strong = null)
	{
		World.Fresh();
		World.Boot();
		log = new List<string>();
		Host.Log = x => log.Add(x);
		foreach (CharacterSheet c in Character.Manager.Characters)
			if (c.Name != "USA Mech") { c.baseHealth = 40f; c.hpModifier = 0; if (c.Name == strong) c.baseAttack = c.baseHealth = 200f; }
		Game.Mode = GameModes.Survival;
		World.Load(11);
		Map();
	}

	/// <summary>Fights the battle on screen with the player's moves until it ends: the level reloads or the panel shows.</summary>
	static BattleController Fight(System.Action<BattleController> move)
	{
		BattleController bc = BattleController.Manager;
		Assert.True(Host.RunUntil(() => {
			if (!bc || Game.Manager.isLoading || bc.characterPanel.activeSelf) return true;
			if (bc.BattleState == BattleStates.Select && BattleController.ActionIndex < 3
				&& BattleController.P2Action[BattleController.ActionIndex] != ActionTypes.None) {
				move(bc);
				Host.RunSeconds(0.25f);
			}
			return false;
		}, 900f));
		return bc;
	}

	/// <summary>Node 0 entered, USA Mech picked, Ready, Go: the first battle level is loaded.</summary>
	static void Enter()
	{
		Host.Tap(Btn("Survival Map/Enemy 0"));
		Settle();
		Assert.True(map.CharacterSelectUI.activeSelf);
		Host.Tap(Btn("Character Select/USA Mech"));
		Host.Tap(Btn("Character Select/Ready"));
		Settle();
		Assert.True(map.ReadyGO.activeSelf);
		Host.Tap(Btn("Ready Go/Go"));
		Settle();
		Assert.Equal(3, Application.loadedLevel);
	}

	static void Escape()
	{
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Settle();
	}

	/// <summary>The panel's Continue: back to the survival map.</summary>
	static void Continue()
	{
		Host.Tap(GameObject.Find("Continue"));
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 11 && !Game.Manager.isLoading && !Game.Manager.isFading, 30f));
	}

	static SurvivalNodeController Node(string name) { return Btn("Survival Map/" + name).GetComponent<SurvivalNodeController>(); }
	static bool Shown(string name, string mark) { return Btn("Survival Map/" + name + "/" + mark).activeSelf; }

	[Fact]
	public void NodeFoughtThroughItsEnemiesThenRewardClaimed()
	{
		string prefs = Path.GetTempFileName();
		try {
			Start();
			Host.PrefsFile = prefs;
			Survival s = Survival.Manager;
			Assert.Equal("2", Node("Enemy 0").Count.text);
			Assert.Equal("+100\nOres!", Node("Reward 0").Count.text);
			Assert.False(Shown("Enemy 0", "Lock"));
			Assert.True(Shown("Enemy 1", "Lock") && Shown("Reward 0", "Lock"));
			Enter();
			Assert.Equal("Russia Mech", Game.Manager.P2.Name);
			Assert.Equal(1, Game.Manager.P2.Level);
			Assert.Equal("1/2", BattleController.Manager.SurvivalLabel.text);

			Fight(b => b.OnNormalAttack());
			Assert.True(BattleController.HasWon);
			Assert.True(Host.RunUntil(() => Game.Manager.LoadingUI.activeSelf, 10f));
			Assert.Equal("2/2", Game.Manager.SurvivalProgress.text);
			Settle();
			Assert.Equal("Japan Mech", Game.Manager.P2.Name);
			Assert.Equal(2, Game.Manager.P2.Level);
			Assert.False(s.Nodes[0].Finished);
			Fight(b => b.OnNormalAttack());
			Assert.True(BattleController.HasWon);
			Assert.True(s.Nodes[0].Finished && s.Nodes[1].Unlocked && s.Rewards[0].Unlocked);

			// The panel's Continue goes back to the map, where the reward is claimed.
			Continue();
			Map();
			Assert.True(Shown("Enemy 0", "Check") && !Shown("Enemy 1", "Lock") && !Shown("Reward 0", "Lock"));
			int coins = Game.Coins;
			Host.Tap(Btn("Survival Map/Reward 0"));
			Assert.Equal(coins + 100, Game.Coins);
			Assert.True(Shown("Reward 0", "Check"));
			Assert.DoesNotContain(log, l => l.Contains("Exception"));

			// A second run of the game from the saved prefs.
			Host.Quit();
			Host.Reset();
			Game.Coins = 0;
			World.Boot();
			Game.Mode = GameModes.Survival;
			World.Load(11);
			Map();
			Assert.True(Shown("Enemy 0", "Check") && !Shown("Enemy 1", "Lock") && Shown("Reward 0", "Check"));
			Assert.True(Survival.Manager.Nodes[0].Finished && Survival.Manager.Rewards[0].Finished && !Survival.Manager.Rewards[1].Unlocked);
			Assert.Equal(coins + 100, Game.Coins);
			Host.Tap(Btn("Survival Map/Reward 0"));
			Assert.Equal(coins + 100, Game.Coins);
		} finally {
			Host.PrefsFile = null;
			File.Delete(prefs);
		}
	}

	/// <summary>Health, special and coins go on to the next enemy; a node entered again starts afresh; a loss at the last enemy finishes nothing.</summary>
	[Fact]
	public void HealthCarriedBetweenEnemiesUntilTheNodeIsEnteredAgain()
	{
		Start("Japan Mech");
		Game game = Game.Manager;
		Enter();
		Fight(b => b.OnNormalAttack());
		float health = game.P1Health, special = game.P1Special, coins = Game.CoinsGained;
		Assert.True(health < game.P1.Health && coins > 0);
		Settle();
		Assert.Equal("Japan Mech", game.P2.Name);
		Assert.Equal("2/2", BattleController.Manager.SurvivalLabel.text);
		Assert.Equal(health, game.P1Health);
		Assert.Equal(special, game.P1Special);
		Assert.Equal(coins, Game.CoinsGained);

		BattleController bc = Fight(b => b.OnNormalAttack());
		Assert.False(BattleController.HasWon);
		Assert.True(bc.characterPanel.activeSelf);
		Survival s = Survival.Manager;
		Assert.False(s.Nodes[0].Finished || s.Nodes[1].Unlocked || s.Rewards[0].Unlocked);
		Continue();
		Map();
		Assert.False(Shown("Enemy 0", "Check"));
		Enter();
		Assert.Equal("Russia Mech", game.P2.Name);
		Assert.Equal(game.P1.Health, game.P1Health);
		Assert.Equal(0, game.P1Special);
		Assert.Equal(0, Game.CoinsGained);
	}

	/// <summary>Losing to the first of two enemies: the panel instead of a reload, half the coins, back to the map; Escape follows the panels.</summary>
	[Fact]
	public void LossMidNodeGoesToThePanelAndBackToTheMap()
	{
		Start("Russia Mech");
		Host.Tap(Btn("Survival Map/Enemy 0"));
		Settle();
		// The player's own fighter is skipped: Russia Mech picked, Japan Mech faced.
		Host.Tap(Btn("Character Select/Russia Mech"));
		Assert.Equal("Japan Mech", Game.Manager.P2.Name);
		Host.Tap(Btn("Character Select/Ready"));
		Settle();
		Escape();
		Assert.True(map.CharacterSelectUI.activeSelf && !map.ReadyGO.activeSelf);
		Escape();
		Assert.True(map.SurvivalUI.activeSelf && !map.CharacterSelectUI.activeSelf);
		Enter();

		BattleController bc = Fight(b => b.OnNormalAttack());
		Assert.False(BattleController.HasWon);
		Host.RunSeconds(2f);
		Assert.False(Game.Manager.isLoading);
		Assert.True(bc && bc.characterPanel.activeSelf);
		Assert.False(Survival.Manager.Nodes[0].Finished);
		int coins = Game.Coins, gained = Mathf.RoundToInt(Game.CoinsGained * 0.5f);
		Continue();
		Assert.Equal(coins + gained, Game.Coins);
		Map();
		Assert.True(Shown("Reward 0", "Lock") && Shown("Enemy 1", "Lock"));
		Escape();
		Assert.Equal(1, Application.loadedLevel);
	}

	/// <summary>Saved flags are read back by index; a locked reward pays nothing, an unlocked one pays once.</summary>
	[Fact]
	public void RewardPaidOnlyOnce()
	{
		World.Fresh();
		ArrayPrefs.SetFloatArray("SurvivalRewardsUnlocked", new float[] { 0, 1 });
		World.Boot();
		Game.Mode = GameModes.Survival;
		World.Load(11);
		Map();
		Assert.True(Shown("Reward 0", "Lock") && !Shown("Reward 1", "Lock") && Shown("Reward 2", "Lock"));
		Host.Tap(Btn("Survival Map/Reward 0"));
		Assert.Equal(0, Game.Coins);
		Assert.False(Shown("Reward 0", "Check"));
		Host.Tap(Btn("Survival Map/Reward 1"));
		Host.Tap(Btn("Survival Map/Reward 1"));
		Assert.Equal(150, Game.Coins);
		Survival.Manager.ProcessReward(1);
		Assert.Equal(150, Game.Coins);
		Assert.Equal("0,1,0,0,0", PlayerPrefs.GetString("SurvivalRewardsFinished"));
	}
}
