using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static ActionTypes;

public class TutorialTests
{
	static List<string> log;

	/// <summary>The first story battle as its node sets it (USA Mech 1 against Alien Brute 1), reached through
	/// the dialogue's TutorialState end action, to level 2 and its tutorial.</summary>
	static TutorialController Start()
	{
		World.Fresh();
		log = new List<string>();
		Host.Log = s => log.Add(s);
		Game game = World.Boot();
		Game.Mode = GameModes.Story;
		CampaignNode node = Campaign.Manager.Missions[0].Nodes[0];
		game.P1 = Character.Manager.Characters[node.P1PresetIndex].GenerateCharacter(node.P1PresetLevel, node.P1PresetLevel);
		game.P2 = Character.Manager.Characters[node.P2PresetIndex].GenerateCharacter(node.P2PresetLevel, node.P2PresetLevel);
		Game.P2Index = node.P2PresetIndex;
		Game.BattleArena = Arena.Manager.GetArena(node.LocationIndex);
		Campaign.CurrentMission = Campaign.Manager.Missions[0];
		Campaign.CurrentNode = node;
		// Mission 1's start dialogue, skipped.
		Game.DialogueState = DialogueStates.Mission1Start;
		Scenes.Dialogue(null).OnSkip();
		Assert.Equal(TutorialStates.Tutorial2, Game.TutorialState);
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 2 && !game.isLoading && !game.isFading, 30f));
		Assert.Equal(TutorialStates.Tutorial0, Game.TutorialState);
		return (TutorialController)Object.FindObjectOfType(typeof(TutorialController));
	}

	/// <summary>A player's tap reaches only an enabled collider.</summary>
	static void Tap(BoxCollider c)
	{
		Assert.True(c.enabled && c.gameObject.activeInHierarchy, c.name + " is not tappable");
		Host.Tap(c.gameObject);
		Host.RunSeconds(0.3f);
	}

	static void Step(int n)
	{
		Assert.True(Host.RunUntil(() => (int)Game.TutorialState == n, 60f), "stuck at " + Game.TutorialState + " in " + BattleController.Manager.BattleState);
		Host.Frames(2);
	}

	[Fact]
	public void TutorialRunsFromItsStartThroughTheScriptedRounds()
	{
		TutorialController tc = Start();
		BattleController bc = BattleController.Manager;
		Game game = Game.Manager;
		float p2Health = game.P2Health;
		Assert.Equal(game.P2.Health / 2.5f, p2Health, 3);
		for (int i = 0; i < 3; i++) { Step(i); Assert.True(tc.Panels[i].activeSelf); Tap(tc.ScreenTap); }
		Step(3);
		Assert.False(tc.ScreenTap.enabled);
		// The category button opens the menu once the battle is in Select; that moves the tutorial on.
		Assert.True(Host.RunUntil(() => bc.BattleState == BattleStates.Select, 30f));
		Tap(tc.Actions);
		Step(4); Tap(tc.ScreenTap);
		Step(5); Tap(tc.ScreenTap);
		// Round 1: charge attack against a break, break against a block, block against an attack.
		Step(6); Assert.False(tc.actions[0].enabled); Tap(tc.actions[2]);
		Step(7); Assert.False(tc.actions[2].enabled); Tap(tc.actions[3]);
		Step(8);
		// The scripted steps keep the category menu open between picks (param 1: open).
		TargetObject category = tc.Actions.GetComponent<UIButtonEvent>().targets[0];
		Assert.Equal(1, category.param);
		Tap(tc.actions[6]);
		Step(9);
		Assert.Equal(new[] { ChargeAttack, Break, Defend }, BattleController.P1Action);
		Assert.Equal(new[] { Break, Defend, Attack }, BattleController.P2Action);
		Step(10);
		Assert.True(game.P2Health < p2Health);
		Assert.Equal(0, category.param);
		for (int i = 10; i < 16; i++) { Step(i); Tap(tc.ScreenTap); }
		// Round 2: two blocks against attacks, then an attack against a block.
		Step(16); Tap(tc.actions[6]);
		Step(17); Tap(tc.actions[6]);
		Assert.Equal(1, category.param);
		Step(18); Tap(tc.actions[0]);
		Step(19);
		Assert.Equal(new[] { Defend, Defend, Attack }, BattleController.P1Action);
		Assert.Equal(new[] { Attack, Attack, Defend }, BattleController.P2Action);
		Step(20);
		Assert.Equal(game.P1.Health, game.P1Health);
		Assert.Equal(3, game.P1Special);
		// Round 3: the special the blocks have filled.
		Assert.True(Host.RunUntil(() => bc.SpecialButton.gameObject.activeSelf, 30f));
		p2Health = game.P2Health;
		Tap(tc.BtnSpecial);
		Step(21);
		Assert.Equal(new[] { Special, Special, Special }, BattleController.P1Action);
		Step(22);
		Assert.True(game.P2Health < p2Health);
		Assert.Equal(DialogueStates.Mission1End, Game.DialogueState);
		Tap(tc.ScreenTap);
		Step(23);
		Tap(tc.ScreenTap);
		Assert.Equal(TutorialStates.Tutorial23, Game.TutorialState);
		Assert.True(tc.Panels[23].activeSelf);
		Assert.DoesNotContain(log, l => l.StartsWith("Error"));
	}

	/// <summary>OnNext's guards: nothing moves while a cinematic plays, and the tutorial stops at 23 and 26.</summary>
	[Fact]
	public void NextWaitsForTheCinematicAndStopsAt23And26()
	{
		TutorialController tc = Start();
		BattleController bc = BattleController.Manager;
		Host.Frames(2);
		Cinematic.Manager.State = CinematicState.Start;
		Host.Tap(tc.ScreenTap.gameObject);
		bc.OnUIUpdate();
		Host.Frames(2);
		Assert.Equal(TutorialStates.Tutorial0, Game.TutorialState);
		// A step reached during the cinematic is set up only once it ends.
		Game.TutorialState = TutorialStates.Tutorial1;
		Host.Frames(2);
		Assert.True(tc.Panels[0].activeSelf);
		Assert.False(tc.Panels[1].activeSelf);
		Cinematic.Manager.State = CinematicState.End;
		Host.Frames(1);
		Assert.True(tc.Panels[1].activeSelf);
		Host.RunSeconds(0.3f);
		Host.Tap(tc.ScreenTap.gameObject);
		Assert.Equal(TutorialStates.Tutorial2, Game.TutorialState);
		foreach (TutorialStates stop in new[] { TutorialStates.Tutorial23, TutorialStates.Tutorial26 }) {
			Game.TutorialState = stop - 1;
			tc.OnNextPress();
			Assert.Equal(stop, Game.TutorialState);
			tc.OnNextPress();
			bc.OnUIUpdate();
			Assert.Equal(stop, Game.TutorialState);
		}
	}

	/// <summary>Steps 9, 19 and 21 wait for the end of the round; other steps do not move on at EndTurn.</summary>
	[Theory]
	[InlineData(9, true)]
	[InlineData(19, true)]
	[InlineData(21, true)]
	[InlineData(20, false)]
	public void RoundStepsAdvanceAtEndTurn(int step, bool advances)
	{
		Start();
		BattleController bc = BattleController.Manager;
		Assert.True(Host.RunUntil(() => bc.BattleState == BattleStates.Select, 30f));
		// The battle is held still so the tutorial sees the state the test sets.
		bc.enabled = false;
		Game.TutorialState = (TutorialStates)step;
		Host.Frames(3);
		Assert.Equal(step, (int)Game.TutorialState);
		bc.BattleState = BattleStates.EndTurn;
		Host.Frames(2);
		Assert.Equal(advances ? step + 1 : step, (int)Game.TutorialState);
	}
}
