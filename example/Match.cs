using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// A multiplayer match between two copies on this machine: "--host [fighter] [stage]" and
/// "--join [fighter]" (start the host first). It goes through the multiplayer screens as a player
/// taps them: Scan, Host or Join, a fighter, Ready (and Go once the other side is ready), the stage
/// and Go (host). Then the battle: the player's moves come from stdin, one word per move ("attack"
/// once it ends), and each round and the result are printed from the host's side, so both copies
/// print the same lines. Frames run in real time, since the peer's messages arrive on their own.
/// </summary>
public static class Match
{
	static readonly Dictionary<string, Action<BattleController>> Handlers = new Dictionary<string, Action<BattleController>> {
		{ "attack", b => b.OnNormalAttack() }, { "fast", b => b.OnFastAttack() }, { "charge", b => b.OnChargeAttack() },
		{ "block", b => b.OnBlock() }, { "taunt", b => b.OnTaunt() }, { "counter", b => b.OnCounter() },
		{ "break", b => b.OnNormalBreak() }, { "dbreak", b => b.OnDamageBreak() }, { "hbreak", b => b.OnHealthBreak() },
		{ "special", b => b.OnSpecial() },
	};

	static Queue<string> moves = new Queue<string>();
	static bool stdinDone;
	static bool host;
	static string status = "";

	public static int Run(string[] args)
	{
		host = args[0] == "--host";
		int fighter = args.Length > 1 ? int.Parse(args[1]) : (host ? 0 : 1);
		int stage = args.Length > 2 ? int.Parse(args[2]) : 0;
		Game game = Game.Manager;
		Host.Log = s => { if (s.StartsWith("Error") || s.StartsWith("Exception")) Console.WriteLine("log: " + s); };

		// As the main menu's Multiplayer button does.
		Game.Mode = GameModes.Multiplayer;
		game.LoadLevel(5);
		Until(() => Application.loadedLevel == 5 && Settled(), 30f);
		MultiplayerController mc = (MultiplayerController)UnityEngine.Object.FindObjectOfType(typeof(MultiplayerController));
		Tap("Scan");
		Tap(host ? "Host" : "Join");
		if (!Until(() => mc.CharSelectUI.activeSelf && Settled(), host ? 120f : 20f)) return Fail("no peer connected");
		Console.WriteLine("Connected as " + Game.PlayerSide + (host ? " (host)" : " (client)"));

		// The fighter, then Ready; once the other side is ready the button reads Go.
		Tap("Fighter " + fighter);
		Wait(0.5f);
		Tap("Ready");
		string go = Localization.instance.Get("Go");
		while (!mc.StageSelectUI.activeSelf) {
			if (!Until(() => mc.StageSelectUI.activeSelf || (mc.CharacterGoText.text == go && Settled()), 60f)) return Fail("the other side never got ready");
			if (!mc.StageSelectUI.activeSelf) Tap("Ready");
		}
		Until(Settled, 10f);
		Console.WriteLine("Fighters: host " + Side(true).Name + " (level " + Side(true).Level + ", " + Side(true).Health + " HP) vs client "
			+ Side(false).Name + " (level " + Side(false).Level + ", " + Side(false).Health + " HP)");

		// The host picks the stage and goes; the client waits for it.
		if (host) {
			Wait(1f);
			Tap("Stage " + stage);
			Wait(1f);
			Tap("Stage Go");
		}
		if (!Until(() => Application.loadedLevel != 5 && Settled(), 60f)) return Fail("the match did not start");
		Console.WriteLine("Stage: " + Game.BattleArena.Name);

		return Battle(game);
	}

	static int Battle(Game game)
	{
		BattleController bc = BattleController.Manager;
		int turn = 0;
		string banner = "";
		float selectAt = 0f;
		BattleStates last = BattleStates.Start;
		bool ended = Until(() => {
			if (bc == null) return true;
			if (bc.BattleText.text != banner) {
				banner = bc.BattleText.text;
				if (banner != "") Console.WriteLine("  [" + banner + "]");
			}
			if (bc.BattleState == BattleStates.Action && last == BattleStates.Select) {
				turn++;
				Console.WriteLine("Round " + turn + ": host " + Slots(host ? BattleController.P1Action : BattleController.P2Action)
					+ " | client " + Slots(host ? BattleController.P2Action : BattleController.P1Action));
			}
			if ((bc.BattleState == BattleStates.Select || bc.BattleState == BattleStates.End) && (last == BattleStates.Action || last == BattleStates.Counter || last == BattleStates.EndTurn))
				Console.WriteLine("  health: host " + F(Health(game, true)) + ", client " + F(Health(game, false)));
			if (bc.BattleState == BattleStates.Select && last != BattleStates.Select) selectAt = Time.time;
			last = bc.BattleState;
			// A player reads the round banner first, so the other side has started the round too.
			if (bc.BattleState == BattleStates.Select && Time.time - selectAt >= 1f
				&& BattleController.P1Action[BattleController.ActionIndex] == ActionTypes.None) {
				Pick(bc, game);
			}
			return bc.characterPanel.activeSelf;
		}, 1200f);
		if (bc == null || !ended) {
			Console.WriteLine("The match ended early: " + (Game.isConnected ? "no result" : "the other side left") + ", level " + Application.loadedLevel);
			Until(() => Application.loadedLevel == 5 && Settled(), 30f);
			return 2;
		}

		bool hostWon = host == BattleController.HasWon;
		bool ko = game.P1Health == 0f || game.P2Health == 0f;
		Console.WriteLine("Result: " + (ko ? (hostWon ? "host " + Side(true).Name : "client " + Side(false).Name) + " wins" : "match over")
			+ " after " + turn + " rounds (host " + F(Health(game, true)) + " HP, client " + F(Health(game, false)) + " HP)");

		// The panel's exit disconnects and goes back to the multiplayer screens.
		Wait(1f);
		GameObject exit = GameObject.Find("Continue");
		if (exit != null) Host.Tap(exit);
		Until(() => Application.loadedLevel == 5 && Settled(), 30f);
		Wait(0.5f);
		Console.WriteLine("Back at level " + Application.loadedLevel + ", connected " + Game.isConnected + ", " + Network.peerType);
		return 0;
	}

	/// <summary>The host's or the client's fighter, as this side holds it.</summary>
	static CharacterSheet Side(bool ofHost)
	{
		return ofHost == host ? Game.Manager.P1 : Game.Manager.P2;
	}

	static float Health(Game game, bool ofHost)
	{
		return ofHost == host ? game.P1Health : game.P2Health;
	}

	static int Fail(string why)
	{
		Console.WriteLine("Match failed: " + why);
		if (Network.peerType != NetworkPeerType.Disconnected) Network.Disconnect();
		return 1;
	}

	static void Pick(BattleController bc, Game game)
	{
		string word = "attack";
		while (moves.Count == 0 && !stdinDone) {
			string line = Console.ReadLine();
			if (line == null) stdinDone = true;
			else foreach (string w in line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries)) moves.Enqueue(w.ToLowerInvariant());
		}
		if (moves.Count > 0) word = moves.Dequeue();
		if (word == "special" && !(game.P1Special == 3 && BattleController.ActionIndex == 0)) word = "attack";
		if (!Handlers.ContainsKey(word)) word = "attack";
		Handlers[word](bc);
		// The buttons send at most one message per 0.25 s.
		Wait(0.25f);
	}

	static bool Settled()
	{
		return !Game.Manager.isFading && !Game.Manager.isLoading;
	}

	static void Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) { Console.WriteLine("nothing named " + name + " is shown"); return; }
		Host.Tap(go);
		Frame();
	}

	static void Wait(float seconds)
	{
		float until = Time.time + seconds;
		Until(() => Time.time >= until, seconds + 5f);
	}

	/// <summary>Frames in real time until done() or the timeout; the connection status is printed as it changes.</summary>
	static bool Until(Func<bool> done, float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Frame();
		}
		return true;
	}

	static void Frame()
	{
		Host.Frame();
		Thread.Sleep(33);
		UILabel label = BluetoothPlayer.Manager != null ? BluetoothPlayer.Manager.createLabel : null;
		if (label != null && label.text != status) {
			status = label.text;
			if (status != "") Console.WriteLine("(" + status + ")");
		}
	}

	static string Slots(ActionTypes[] slots)
	{
		return slots[0] + ", " + slots[1] + ", " + slots[2];
	}

	static string F(float v)
	{
		return v.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
	}
}
