using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	/// <summary>Frames in real time until done() or the timeout: the peer's messages arrive on their own.</summary>
	static bool Until(Func<bool> done, float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Host.Frame();
			Thread.Sleep(33);
		}
		return true;
	}

	static bool Settled()
	{
		return !Game.Manager.isFading && !Game.Manager.isLoading;
	}

	static void Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " is not shown");
		Host.Tap(go);
		Host.Frame();
	}

	/// <summary>The multiplayer screens, reached as the main menu's button does.</summary>
	static MultiplayerController Screens()
	{
		World.Fresh();
		World.Boot();
		Game.Mode = GameModes.Multiplayer;
		World.Load(5);
		return (MultiplayerController)UnityEngine.Object.FindObjectOfType(typeof(MultiplayerController));
	}

	/// <summary>The second copy: the example built next to the tests, joining with fighter 2; no moves, so it attacks.</summary>
	static Process Join(List<string> output)
	{
		string dir = AppContext.BaseDirectory;
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
		foreach (string a in new[] { Path.Combine(dir, "Example.dll"),
			"--prefs", Path.Combine(Path.GetTempPath(), "join-" + Guid.NewGuid() + ".prefs"), "--join", "2" })
			start.ArgumentList.Add(a);
		Process p = Process.Start(start);
		p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
		p.BeginOutputReadLine();
		p.StandardInput.Close();
		return p;
	}

	static string Line(List<string> output, string start)
	{
		lock (output) return output.Find(l => l.StartsWith(start));
	}

	static string F(float v)
	{
		return v.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void TwoCopiesConnectPickAndResolveTheSameFirstRoundThenThePeerLeaves()
	{
		MultiplayerController mc = Screens();
		CharacterSelectController cs = mc.CharSelectUI.GetComponent<CharacterSelectController>();
		Tap("Scan");
		Tap("Host");
		Assert.True(Network.isServer);
		List<string> output = new List<string>();
		Process peer = Join(output);
		try
		{
			// Connected: the ready handshake sets the sides and both move on to character select.
			Assert.True(Until(() => mc.CharSelectUI.activeSelf && Settled(), 60f), "the peer never connected");
			Assert.True(Game.isConnected);
			Assert.Equal(PlayerSides.P1, Game.PlayerSide);
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(BluetoothController)).Length);
			Assert.True(Until(() => Line(output, "Connected as P2") != null, 10f));

			// Picks: ours goes out, the peer's shows as P2.
			Tap("Fighter 0");
			Assert.True(Until(() => Game.P2Index == 2, 20f), "the peer's pick never arrived");
			Assert.Equal("Japan Mech", Game.Manager.P2.Name);
			Assert.Equal("Japan Mech", cs.P2Name.text);

			// Ready, Go once the other side is ready; then the stage, shown on the other side, and Go.
			Tap("Ready");
			while (!mc.StageSelectUI.activeSelf)
			{
				Assert.True(Until(() => mc.StageSelectUI.activeSelf || (mc.CharacterGoText.text == "Go" && Settled()), 30f), "stuck at character select");
				if (!mc.StageSelectUI.activeSelf) Tap("Ready");
			}
			Assert.True(Until(Settled, 10f));
			Assert.Equal("Go", mc.StageGoText.text);
			Tap("Stage 1");
			Tap("Stage Go");
			Assert.True(Until(() => Application.loadedLevel == 12 && Settled(), 60f), "the arena did not load");
			Assert.True(Until(() => Line(output, "Stage: Arena 2") != null, 30f), "the peer did not go to the same arena");
			Assert.Contains("Fighters: host USA Mech (level 1, 100 HP) vs client Japan Mech", Line(output, "Fighters:"));

			// The first round: our three moves, the peer's three through the RPCs, both resolve it alike.
			BattleController bc = BattleController.Manager;
			float selectAt = -1f;
			int picked = 0;
			Action<BattleController>[] moves = { b => b.OnBlock(), b => b.OnNormalAttack(), b => b.OnNormalBreak() };
			Assert.True(Until(() => {
				if (bc.BattleState != BattleStates.Select) return bc.BattleState == BattleStates.Action;
				if (selectAt < 0f) selectAt = Time.time;
				if (Time.time - selectAt >= 1f + picked * 0.3f && picked < 3) moves[picked++](bc);
				return false;
			}, 60f), "the round never started");
			Assert.Equal(new[] { ActionTypes.Attack, ActionTypes.Attack, ActionTypes.Attack }, BattleController.P2Action);
			Assert.True(Until(() => bc.BattleState == BattleStates.Select, 60f), "the round never resolved");
			string health = "  health: host " + F(Game.Manager.P1Health) + ", client " + F(Game.Manager.P2Health);
			Assert.True(Game.Manager.P1Health < 100f || Game.Manager.P2Health < Game.Manager.P2.Health);
			Assert.True(Until(() => Line(output, "  health:") != null, 30f), "the peer did not resolve the round");
			Assert.Equal(health, Line(output, "  health:"));
			Assert.Equal("Round 1: host Defend, Attack, Break | client Attack, Attack, Attack", Line(output, "Round 1:"));

			// The peer leaves mid-match: the battle ends and this side goes back to the multiplayer screens.
			peer.Kill();
			BattleStates last = bc.BattleState;
			Assert.True(Until(() => { if (bc != null) last = bc.BattleState; return Application.loadedLevel == 5 && bc == null && Settled(); }, 30f));
			Assert.Equal(BattleStates.End, last);
			Assert.False(Game.isConnected);
			Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(BluetoothController)));
			Assert.True(Until(() => mc == null && ((MultiplayerController)UnityEngine.Object.FindObjectOfType(typeof(MultiplayerController))).ScanUI.activeSelf, 5f));
		}
		finally
		{
			if (!peer.HasExited) peer.Kill();
			peer.WaitForExit(10000);
			Host.Reset();
		}
	}

	[Fact]
	public void MalformedPickStringIsDropped()
	{
		MultiplayerController mc = Screens();
		CharacterSelectController cs = mc.CharSelectUI.GetComponent<CharacterSelectController>();
		mc.CharSelectUI.SetActive(true);
		cs.OnEnemySelect("1,112,5,6,7,1");
		CharacterSheet p2 = Game.Manager.P2;
		Assert.Equal("Russia Mech", p2.Name);
		foreach (string bad in new[] { "", "1,112,5,6,7", "x,112,5,6,7,2", "1,112.5,5,6,7,2", "1,112,5,6,y,2", "1,112,5,6,7,10", "1,112,5,6,7,-1" })
		{
			cs.OnEnemySelect(bad);
			Assert.Same(p2, Game.Manager.P2);
			Assert.Equal(1, Game.P2Index);
		}
		// A good one replaces the generated stats with those sent.
		cs.OnEnemySelect("3,150,7,8,9,2");
		Assert.Equal(2, Game.P2Index);
		Assert.Equal("Japan Mech", Game.Manager.P2.Name);
		Assert.Equal(3, Game.Manager.P2.Level);
		Assert.Equal(new[] { 150f, 7f, 8f, 9f }, new[] { Game.Manager.P2.Health, Game.Manager.P2.Attack, Game.Manager.P2.Defense, Game.Manager.P2.Throw });
		Assert.Equal("[7ba006]Level[-] 3", cs.P2Level.text);
	}

	[Fact]
	public void StageBackReturnsToCharacterSelectKeepingThePickAndAsksForReadyAgain()
	{
		MultiplayerController mc = Screens();
		CharacterSelectController cs = mc.CharSelectUI.GetComponent<CharacterSelectController>();
		// As the ready handshake leaves both sides; no peer, so nothing is sent.
		Game.isConnected = true;
		cs.isRemoteReady = true;
		Assert.True(Host.RunUntil(() => mc.CharSelectUI.activeSelf && Settled(), 10f));
		Assert.Equal(5, Game.P1Index);
		Tap("Fighter 3");
		Tap("Ready");
		Assert.True(mc.loadingImage.activeSelf);
		Assert.False(mc.StageSelectUI.activeSelf);
		mc.RemoteReady();
		Assert.Equal("Go", mc.CharacterGoText.text);
		Host.RunSeconds(0.5f);
		Tap("Ready");
		Assert.True(Host.RunUntil(() => mc.StageSelectUI.activeSelf && Settled(), 10f));

		// The other side steps back: both are at character select, the pick kept and free to change.
		mc.RemoteStageBack();
		Assert.True(Host.RunUntil(() => mc.CharSelectUI.activeSelf && Settled(), 10f));
		Assert.Equal(3, Game.P1Index);
		Assert.Equal("Ready", mc.CharacterGoText.text);
		Tap("Fighter 4");
		Assert.Equal(4, Game.P1Index);
		Tap("Ready");
		Host.RunSeconds(1f);
		Assert.False(mc.StageSelectUI.activeSelf);

		// The other side was ready too, then backs out to scanning; once connected again, a fresh
		// ready is needed.
		mc.RemoteReady();
		mc.RemoteBack();
		Game.isConnected = false;
		Assert.True(Host.RunUntil(() => mc.ScanUI.activeSelf && Settled(), 10f));
		Game.isConnected = true;
		Assert.True(Host.RunUntil(() => mc.CharSelectUI.activeSelf && Settled(), 10f));
		Tap("Ready");
		Host.RunSeconds(1f);
		Assert.False(mc.StageSelectUI.activeSelf);
		Assert.True(mc.loadingImage.activeSelf);
	}
}
