using System;
using UnityEngine;

/// <summary>
/// Each test starts from a fresh stand-in world: the last one quit (its scripts destroyed), no objects,
/// prefs in memory, the game's statics back to their start values, and the scene objects of each
/// loaded level put in as the example does.
/// </summary>
static class World
{
	public static void Fresh()
	{
		Host.Quit();
		Host.Reset();
		Host.PrefsFile = null;
		Host.Reset();
		Host.Log = null;
		Host.SystemLanguage = SystemLanguage.English;
		Host.DeviceModel = "PC";
		Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Scenes.Attach();
		Scenes.Screens = false;
		UnityEngine.Random.seed = 1;
		BattleController.battleRandom = new System.Random(100);
		Game.Mode = GameModes.Arcade;
		Game.Coins = 0;
		Game.State = States.Title;
		Game.PlayState = PlayStates.WorldMap;
		Game.TutorialState = TutorialStates.Tutorial0;
		Game.isCameraReady = false;
		Game.isConnected = false;
		Game.AttackExpGain = Game.DefenseExpGain = Game.BreakExpGain = 0;
		Game.CoinsGained = 0;
		BattleController.HasWon = false;
		Survival.CurrentNodeIndex = Survival.CurrentNodeProgress = 0;
		Campaign.CurrentMissionIndex = Campaign.CurrentNodeIndex = 0;
		Campaign.DisplayAd = false;
	}

	/// <summary>The game's start: the Game Manager from its resource, frames until its first fade is done.</summary>
	public static Game Boot()
	{
		Game game = Game.Manager;
		Host.RunUntil(() => !game.isFading && Application.loadedLevel == 1, 10f);
		return game;
	}

	/// <summary>Loads a level through the game's own loading screen and waits until it is done.</summary>
	public static void Load(int level)
	{
		Game.Manager.LoadLevel(level);
		Host.RunUntil(() => Application.loadedLevel == level && !Game.Manager.isLoading && !Game.Manager.isFading, 30f);
	}
}
