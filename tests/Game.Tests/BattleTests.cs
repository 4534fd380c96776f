using System;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>An arcade battle as the arcade screens start it, run until the first Select with the AI's slot filled.</summary>
	static BattleController Battle(int p1, int p2, int level)
	{
		World.Fresh();
		Game game = World.Boot();
		game.P1 = Character.Manager.GetCharacter(p1);
		game.P2 = Character.Manager.Characters[p2].GenerateCharacter(level, level);
		Game.P2Index = p2;
		Game.BattleArena = Arena.Manager.GetArena(0);
		World.Load(Game.BattleArena.levelIndex);
		BattleController bc = BattleController.Manager;
		Assert.True(Host.RunUntil(() => bc.BattleState == BattleStates.Select && BattleController.P2Action[0] != ActionTypes.None, 10f));
		return bc;
	}

	/// <summary>Frames with the player's taps: a shown move button in Select once the AI filled the slot, the screen in a bonus chance.</summary>
	static bool Play(BattleController bc, string button, Func<bool> done)
	{
		for (float end = Time.time + 600f; Time.time < end; Host.Frame()) {
			if (done()) return true;
			GameObject shown = GameObject.Find(button);
			if (shown != null && bc.BattleState == BattleStates.Select && BattleController.ActionIndex < 3
				&& BattleController.P2Action[BattleController.ActionIndex] != ActionTypes.None) {
				Host.Tap(shown);
				Host.RunSeconds(0.25f);
			} else if (bc.BattleState == BattleStates.BonusChance) Host.Tap(GameObject.Find("Screen Button"));
		}
		return false;
	}

	[Fact]
	public void ArcadeBattleIsWonAndItsResultsSaved()
	{
		BattleController bc = Battle(0, 6, 1);
		Game game = Game.Manager;
		Assert.Equal("Round 1", bc.BattleText.text);
		Assert.True(Play(bc, "Normal Attack", () => bc.characterPanel.activeSelf));

		Assert.True(BattleController.HasWon);
		Assert.Equal("You Win", bc.BattleText.text);
		Assert.Equal(0f, game.P2Health);
		Assert.True(game.P1Health > 0f);
		Assert.Equal(1, PlayerPrefs.GetInt("BattlesCompleted"));
		// Experience went into the player's sheet, saved; the beaten alien is unlocked with its arcade level raised.
		float[] p1 = ArrayPrefs.GetFloatArray("USA MechCharacterSheet");
		Assert.True(game.P1.Attack > 6f);
		Assert.Equal(game.P1.Attack, p1[(int)CharacterStats.Attack]);
		Assert.Equal(game.P1.AttackExp, p1[(int)CharacterStats.AttackExp]);
		float[] p2 = ArrayPrefs.GetFloatArray("Alien BruteCharacterSheet");
		Assert.Equal(1f, p2[(int)CharacterStats.Unlocked]);
		Assert.Equal(2f, p2[(int)CharacterStats.ArcadeLevel]);
		Assert.True(Character.Manager.Characters[6].Unlocked);
		Assert.True(Game.BattleArena.Unlocked);

		// The panel's Continue adds the coins (saved) and goes back to the arcade screen.
		int coins = Mathf.RoundToInt(Game.CoinsGained);
		Assert.True(coins > 0);
		Host.Tap(GameObject.Find("Continue"));
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 4, 5f));
		Assert.Equal(coins, Game.Coins);
		Assert.Equal(coins, SecurePrefs.GetInt("Coins"));
	}

	[Fact]
	public void AdvantageTables()
	{
		// Rows: attacker Attack..Special; columns: target Attack..Special (ActionTypes order).
		string[] table = {
			"0000101110", "0000101110", "0000101110", "0000000000", "0000000000",
			"0000000000", "0001110000", "0001110000", "0001110000", "1110101110" };
		for (int a = 0; a < 10; a++)
			for (int t = 0; t < 10; t++)
				Assert.True(BattleController.AttackAdvantage((ActionTypes)(a + 1), (ActionTypes)(t + 1)) == (table[a][t] == '1'),
					(ActionTypes)(a + 1) + " on " + (ActionTypes)(t + 1));
		// Power beats Speed, Speed beats Defense, Defense beats Power.
		Advantage[,] types = {
			{ Advantage.Normal, Advantage.Bad, Advantage.Good },
			{ Advantage.Good, Advantage.Normal, Advantage.Bad },
			{ Advantage.Bad, Advantage.Good, Advantage.Normal } };
		for (int a = 0; a < 3; a++)
			for (int t = 0; t < 3; t++)
				Assert.Equal(types[a, t], BattleController.GetAdvantage((CharacterType)a, (CharacterType)t));
	}

	[Theory]
	// P1 move, P2 move, P2 type, P1 luck, P2 health change, P1 health change (from 50)
	[InlineData(ActionTypes.Attack, ActionTypes.Attack, CharacterType.Power, -1f, -10f, 0f)]       // Normal, no advantage
	[InlineData(ActionTypes.Attack, ActionTypes.Taunt, CharacterType.Power, -1f, -11f, 0f)]        // Normal, advantage +10%
	[InlineData(ActionTypes.Attack, ActionTypes.Attack, CharacterType.Defense, -1f, -9f, 0f)]      // Bad matchup -10%
	[InlineData(ActionTypes.Attack, ActionTypes.Taunt, CharacterType.Speed, -1f, -12f, 0f)]        // Good matchup with advantage +20%
	[InlineData(ActionTypes.Attack, ActionTypes.Taunt, CharacterType.Power, 100f, -14.85f, 0f)]    // critical +35%
	[InlineData(ActionTypes.FastAttack, ActionTypes.Taunt, CharacterType.Power, -1f, -8.8f, 0f)]   // Fast x0.8
	[InlineData(ActionTypes.ChargeAttack, ActionTypes.Taunt, CharacterType.Power, -1f, -5.5f, 0f)] // Charge x0.5
	[InlineData(ActionTypes.Break, ActionTypes.Defend, CharacterType.Power, -1f, -5.5f, 5.5f)]     // Break heals the breaker half
	[InlineData(ActionTypes.HealthBreak, ActionTypes.Defend, CharacterType.Power, -1f, 0f, 11f)]   // HealthBreak heals it all
	public void DamageOfAStep(ActionTypes p1Move, ActionTypes p2Move, CharacterType p2Type, float luck, float p2Change, float p1Change)
	{
		BattleController bc = Battle(0, 6, 1);
		Game game = Game.Manager;
		game.P1.Luck = luck;
		game.P2.Type = p2Type;
		game.P1Health = 50f;
		float p2Health = game.P2Health;
		game.P1Special = 0;
		BattleController.ActionStateIndex = 0;
		BattleController.P1Action[0] = p1Move;
		BattleController.P2Action[0] = p2Move;
		BattleController.P1ActionSum = 0;
		Game.P2DamageTaken = 10f;
		bc.ApplyDamage();
		Assert.Equal(p2Change, game.P2Health - p2Health, 3);
		Assert.Equal(p1Change, game.P1Health - 50f, 3);
		Assert.Equal(0f, Game.P2DamageTaken);
		bool advantage = p2Move != ActionTypes.Attack;
		Assert.Equal(advantage ? 1 : 0, BattleController.P1ActionSum);
		// An advantaged charge earns a special point.
		Assert.Equal(p1Move == ActionTypes.ChargeAttack ? 1 : 0, game.P1Special);
	}

	[Fact]
	public void AiSpecialChanceAndMoveBands()
	{
		BattleController bc = Battle(0, 6, 1);
		Game game = Game.Manager;
		// A full bar opens with a special: 90% below 40% health, 75% below 80%, 50% above.
		game.P2Special = 3;
		foreach (var c in new[] { new[] { 0.2f, 0.9f }, new[] { 0.6f, 0.75f }, new[] { 1f, 0.5f } }) {
			game.P2Health = game.P2.Health * c[0];
			int specials = 0;
			for (int i = 0; i < 2000; i++) {
				bc.Reset();
				bc.GenerateAction();
				if (BattleController.P2Action[0] == ActionTypes.Special) specials++;
			}
			Assert.InRange(specials / 2000f, c[1] - 0.04f, c[1] + 0.04f);
		}
		// Without it the move falls in three bands by type: 30/30/40 above 30% health, 25/25/50 below.
		game.P2Special = 0;
		foreach (CharacterType type in new[] { CharacterType.Power, CharacterType.Defense, CharacterType.Speed }) {
			string order = type == CharacterType.Power ? "BDA" : type == CharacterType.Defense ? "ABD" : "ADB";
			game.P2.Type = type;
			foreach (float health in new[] { 1f, 0.2f }) {
				game.P2Health = game.P2.Health * health;
				int[] count = new int[3];
				for (int i = 0; i < 3000; i++) {
					bc.Reset();
					bc.GenerateAction();
					ActionTypes a = BattleController.P2Action[0];
					Assert.NotEqual(ActionTypes.None, a);
					Assert.NotEqual(ActionTypes.Special, a);
					count[order.IndexOf(a <= ActionTypes.ChargeAttack ? 'A' : a <= ActionTypes.Counter ? 'D' : 'B')]++;
				}
				float low = health > 0.3f ? 0.3f : 0.25f;
				Assert.InRange(count[0] / 3000f, low - 0.035f, low + 0.035f);
				Assert.InRange(count[1] / 3000f, low - 0.035f, low + 0.035f);
				Assert.InRange(count[2] / 3000f, 1 - 2 * low - 0.035f, 1 - 2 * low + 0.035f);
			}
		}
	}

	[Fact]
	public void AllocateExpRaisesStatsAndLevelWithinCaps()
	{
		BattleController bc = Battle(0, 6, 1);
		CharacterSheet p1 = Game.Manager.P1;
		// Attack 5 with 3 stored and 4 gained: Attack 6, 2 left over.
		p1.Attack = 5f; p1.AttackExp = 3f; Game.AttackExpGain = 4f;
		// 12 gained from Defense 3: 3, 4 and 5 are spent, Defense 6.
		p1.Defense = 3f; p1.DefenseExp = 0f; Game.DefenseExpGain = 12f;
		// Throw is capped at 50 x base (150); the rest stays as experience.
		p1.Throw = 150f; p1.ThrowExp = 0f; Game.BreakExpGain = 1000f;
		bc.AllocateExp();
		Assert.Equal(6f, p1.Attack);
		Assert.Equal(2f, p1.AttackExp);
		Assert.Equal(6f, p1.Defense);
		Assert.Equal(0f, p1.DefenseExp);
		Assert.Equal(150f, p1.Throw);
		Assert.Equal(100f, p1.ThrowExp);
		// Level (6 + 6 + 150 - 6) / 6 = 26; health = base + level x modifier - 20.
		Assert.Equal(26, p1.Level);
		Assert.Equal(600f, p1.Health);
		Assert.True(bc.levelGained);
		Assert.Equal(new float[] { 26, 600, 6, 6, 150, 2, 0, 100, 1, 1 }, ArrayPrefs.GetFloatArray("USA MechCharacterSheet"));
		// The level never falls.
		p1.Throw = 3f;
		bc.AllocateExp();
		Assert.Equal(26, p1.Level);
	}

	[Fact]
	public void KnockedOutFighterWithReviveHealthGetsUp()
	{
		BattleController bc = Battle(0, 6, 1);
		Game game = Game.Manager;
		game.P2Health = 1f;
		game.P2.ReviveHealth = 30f;
		Assert.True(Play(bc, "Normal Attack", () => bc.BattleState == BattleStates.Revive));
		// The knocked-out P2 is the one dazed.
		Assert.Equal(AnimGroup.Dazed, bc.P2Animator.CurrentAnim);
		Assert.NotEqual(AnimGroup.Dazed, bc.P1Animator.CurrentAnim);
		Assert.True(Host.RunUntil(() => game.P2Health > 0f, 5f));
		Assert.Equal(30f, game.P2Health);
		Assert.Equal(0f, game.P2.ReviveHealth);
		// The turn ends there: the knockout move is not played again.
		Assert.True(Host.RunUntil(() => bc.BattleState == BattleStates.Select, 10f));
		Assert.Equal(30f, game.P2Health);

		// P1 blocking at 1 HP is thrown down, gets up at its revive health and goes on to the next round.
		game.P1Health = 1f;
		game.P1.ReviveHealth = 40f;
		Assert.True(Play(bc, "Block", () => bc.BattleState == BattleStates.Revive));
		Assert.True(Host.RunUntil(() => bc.BattleState == BattleStates.Select, 10f));
		Assert.Equal(40f, game.P1Health);
		Assert.Equal(0f, game.P1.ReviveHealth);
		Assert.False(BattleController.HasWon);
	}

	[Fact]
	public void BonusChanceGoesToWhoeverTaps()
	{
		BattleController bc = Battle(0, 6, 1);
		Game game = Game.Manager;
		game.P1.Luck = game.P2.Luck = -1f;
		BattleController.P1Action[0] = ActionTypes.FastAttack;
		BattleController.P2Action[0] = ActionTypes.Taunt;
		// Three advantaged hits and a tap: P1's bonus attack, the plain Attack stat (6 +10%), no Fast x0.8.
		float p2Health = game.P2Health;
		BattleController.P1ActionSum = 3;
		bc.BattleState = BattleStates.BonusChance;
		Host.Tap(GameObject.Find("Screen Button"));
		Assert.Equal(ActionStates.P1Attack, Game.BonusState);
		Assert.Equal(BattleStates.Bonus, bc.BattleState);
		Assert.True(Host.RunUntil(() => bc.BattleState == BattleStates.Select, 10f));
		Assert.Equal(p2Health - 7f, game.P2Health);

		// Three lost exchanges and no tap: when the banner ends, P2 gets the bonus attack.
		float p1Health = game.P1Health;
		BattleController.P1ActionSum = -3;
		bc.BattleState = BattleStates.BonusChance;
		bc.BattleTextHolder.animation.Play("BounceInOut");
		Assert.True(Host.RunUntil(() => bc.BattleState == BattleStates.Bonus, 5f));
		Assert.Equal(ActionStates.P2Attack, Game.BonusState);
		Assert.True(Host.RunUntil(() => bc.BattleState == BattleStates.Select, 10f));
		Assert.Equal(p1Health - 6f, game.P1Health);
	}
}
