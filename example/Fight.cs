/*
 * Plays one arcade battle from the command line and prints it as it happens. Run sets up both
 * fighters and the arena, loads the arena, then steps frames until the result panel appears. On
 * each frame it prints changes to the banner, the rounds, health, bonus and experience. Whenever
 * P2 has filled the current slot, Pick takes the next word from the shared moves queue, which Peek
 * fills from stdin, and presses the matching button. After the battle it taps Continue and prints
 * what PlayerPrefs saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One arcade battle from the console: the fighters and arena are chosen as the arcade screens do,
/// the arena is loaded, and the player's moves are read from stdin, one word per move, and handed
/// to the battle through the handlers its buttons call. When stdin ends, the player keeps attacking.
/// </summary>
public static class Fight
{
	// The handlers the battle's buttons call, by the word the player types.
	static readonly Dictionary<string, Action<BattleController>> Handlers = new Dictionary<string, Action<BattleController>> {
		{ "attack", b => b.OnNormalAttack() }, { "fast", b => b.OnFastAttack() }, { "charge", b => b.OnChargeAttack() },
		{ "block", b => b.OnBlock() }, { "taunt", b => b.OnTaunt() }, { "counter", b => b.OnCounter() },
		{ "break", b => b.OnNormalBreak() }, { "dbreak", b => b.OnDamageBreak() }, { "hbreak", b => b.OnHealthBreak() },
		{ "special", b => b.OnSpecial() }, { "pause", b => b.OnPause() }, { "resume", b => b.OnResume() },
	};

	/// <summary>
	/// Words that have been read but not yet played. Peek fills the queue one line at a time, and
	/// Pick and the tap branch take words from it, so "attack, Block fast" queues attack, block and
	/// fast.
	/// </summary>
	static Queue<string> moves = new Queue<string>();
	/// <summary>
	/// Set once ReadLine returns null, so Peek stops reading from then on.
	/// </summary>
	static bool stdinDone;

	public static int Run(string[] args)
	{
		// args[0] is the --fight switch itself, so three numbers need four arguments; the arena
		// index is optional and defaults to 0.
		if (args.Length < 4) {
			Console.WriteLine("usage: --fight <P1 index> <P2 index> <P2 level> [arena index]");
			return 1;
		}
		int p1 = int.Parse(args[1]), p2 = int.Parse(args[2]), level = int.Parse(args[3]);
		int arena = args.Length > 4 ? int.Parse(args[4]) : 0;
		Game game = Game.Manager;

		// As the arcade screens choose: P1 from the roster, P2 generated at the chosen level, the arena.
		game.P1 = Character.Manager.GetCharacter(p1);
		// P2 comes from the roster entry at p2, with level passed as both arguments, not from the
		// roster sheet itself.
		game.P2 = Character.Manager.Characters[p2].GenerateCharacter(level, level);
		Game.P2Index = p2;
		Game.BattleArena = Arena.Manager.GetArena(arena);
		Game.Mode = GameModes.Arcade;
		// Prints the roster entry's arcade level, not the generated P2's, so it can be compared
		// with the Now line after saving.
		Console.WriteLine("Before: Coins " + Game.Coins + ", " + game.P1.Name + " level " + game.P1.Level
			+ ", " + Character.Manager.Characters[p2].Name + " arcade level " + Character.Manager.Characters[p2].ArcadeLevel);
		Console.WriteLine("Fight: " + game.P1.Name + " (level " + game.P1.Level + ", " + game.P1.Health + " HP) vs "
			+ game.P2.Name + " (level " + game.P2.Level + ", " + game.P2.Health + " HP) in " + Game.BattleArena.Name);

		game.LoadLevel(Game.BattleArena.levelIndex);
		// Loading the level creates the battle HUD, so BattleController.Manager is read only after
		// the arena is loaded and loading has finished.
		Host.RunUntil(() => Application.loadedLevel == Game.BattleArena.levelIndex && !game.isLoading, 30f);
		BattleController bc = BattleController.Manager;

		string banner = "";
		// -1 means no reading yet: the first frame only records the starting health, and the h1 >=
		// 0 check skips printing it.
		float h1 = -1, h2 = -1;
		int turn = 0;
		string exp = "";
		// The previous frame's state, so each transition is acted on once; starting at Start makes
		// the first Select count as newly entered.
		BattleStates last = BattleStates.Start;
		// Game time, which advances with each Host.Frame, not wall-clock time.
		float deadline = Time.time + 1200f;
		while (!bc.characterPanel.activeSelf && Time.time < deadline) {
			Host.Frame();
			if (bc.BattleText.text != banner) {
				banner = bc.BattleText.text;
				if (banner != "") Console.WriteLine("  [" + banner + (bc.SmallText.text != "" ? " / " + bc.SmallText.text : "") + "]");
			}
			// Each Select-to-Action transition is one round, so turn counts rounds and both sides'
			// three chosen slots are printed.
			if (bc.BattleState == BattleStates.Action && last == BattleStates.Select) {
				turn++;
				Console.WriteLine("Round " + turn + ": P1 " + Slots(BattleController.P1Action) + " | P2 " + Slots(BattleController.P2Action));
			}
			if (game.P1Health != h1 || game.P2Health != h2) {
				if (h1 >= 0) Console.WriteLine("    " + Step(bc) + ": P1 " + Side(bc.P1DamageType, game.P1Health - h1, game.P1Health)
					+ ", P2 " + Side(bc.P2DamageType, game.P2Health - h2, game.P2Health));
				h1 = game.P1Health;
				h2 = game.P2Health;
			}
			// The prompt is shown only to a person typing; piped input gets no prompt.
			if (bc.BattleState == BattleStates.Select && last != BattleStates.Select && !Console.IsInputRedirected)
				Console.Write("Moves (P1 special " + game.P1Special + "/3)> ");
			if (bc.BattleState == BattleStates.Bonus && last != BattleStates.Bonus)
				Console.WriteLine("  bonus: " + Game.BonusState);
			if (bc.BattleState == BattleStates.End && last != BattleStates.End)
				exp = F(Game.AttackExpGain) + "/" + F(Game.DefenseExpGain) + "/" + F(Game.BreakExpGain);
			last = bc.BattleState;
			// P1 picks for a slot only after P2's action in that slot is set; an ActionIndex of 3
			// means all three slots are chosen.
			if (bc.BattleState == BattleStates.Select && BattleController.ActionIndex < 3
				&& BattleController.P2Action[BattleController.ActionIndex] != ActionTypes.None) {
				Pick(bc, game);
			} else if (bc.BattleState == BattleStates.BonusChance && Peek() == "tap") {
				moves.Dequeue();
				Console.WriteLine("  (tap)");
				bc.OnScreenTap();
			}
		}

		// If the panel is still hidden, the loop ended because the deadline passed.
		if (!bc.characterPanel.activeSelf) {
			Console.WriteLine("The battle did not end (state " + bc.BattleState + ")");
			return 1;
		}
		Console.WriteLine("Result: " + (BattleController.HasWon ? "won" : "lost") + " after " + turn + " rounds");
		Host.RunSeconds(1f);
		// On a loss this prints half the coins, rounded by Mathf.RoundToInt, which rounds halves
		// to even: 25 coins gives 12.5, which prints 12.
		Console.WriteLine("Coins gained " + F(Game.CoinsGained) + (BattleController.HasWon ? "" : " (" + Mathf.RoundToInt(Game.CoinsGained * .5f) + " paid on a loss)")
			+ "; experience gained A/D/B " + exp
			+ "; P1 experience " + F(game.P1.AttackExp) + "/" + F(game.P1.DefenseExp) + "/" + F(game.P1.ThrowExp)
			+ ", stats " + game.P1.Attack + "/" + game.P1.Defense + "/" + game.P1.Throw + ", level " + game.P1.Level
			+ (bc.levelGained ? " (level up!)" : ""));
		// The result is saved after Continue, so PlayerPrefs are read after another second of
		// frames.
		Host.Tap(GameObject.Find("Continue"));
		Host.RunSeconds(1f);
		// The roster entry at p2, not the generated game.P2.
		CharacterSheet saved = Character.Manager.Characters[p2];
		Console.WriteLine("Saved: Coins " + PlayerPrefs.GetInt("Coins") + ", " + game.P1.Name + " " + Sheet(game.P1.Name)
			+ ", " + saved.Name + " " + Sheet(saved.Name));
		Console.WriteLine("Now: Coins " + Game.Coins + ", " + game.P1.Name + " level " + game.P1.Level
			+ ", " + saved.Name + " arcade level " + saved.ArcadeLevel + (saved.Unlocked ? " (unlocked)" : "")
			+ ", arena " + Game.BattleArena.Name + (Game.BattleArena.Unlocked ? " unlocked" : " locked")
			+ ", level loaded " + Application.loadedLevel);
		// Program quits (Host.Quit) when this returns: the app quits once.
		return 0;
	}

	/// <summary>The player's next move; "attack" once stdin has ended.</summary>
	static string Peek()
	{
		// Keeps reading until a word arrives or stdin ends; blank lines add no words.
		while (moves.Count == 0 && !stdinDone) {
			string line = Console.ReadLine();
			if (line == null) stdinDone = true;
			else foreach (string w in line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries)) moves.Enqueue(w.ToLowerInvariant());
		}
		// Peek leaves the word in the queue; callers dequeue it themselves.
		return moves.Count > 0 ? moves.Peek() : "attack";
	}

	static void Pick(BattleController bc, Game game)
	{
		string word = Peek();
		// When stdin has ended the queue is empty, so the default "attack" has nothing to dequeue.
		if (moves.Count > 0) moves.Dequeue();
		// No slot is filled, so the Run loop calls Pick again on the next frame.
		if (word == "tap") {
			Console.WriteLine("  (tap: no bonus chance now)");
			return;
		}
		// Special is allowed only with a full bar of 3 and on the first slot (ActionIndex 0).
		if (word == "special" && !(game.P1Special == 3 && BattleController.ActionIndex == 0)) {
			Console.WriteLine("  (special: bar " + game.P1Special + "/3, attack instead)");
			word = "attack";
		}
		if (!Handlers.ContainsKey(word)) {
			Console.WriteLine("  (unknown move '" + word + "', attack instead)");
			word = "attack";
		}
		Handlers[word](bc);
		if (word == "pause" || word == "resume") {
			Host.RunSeconds(0.5f);
			Console.WriteLine("  (" + word + ": pause menu " + (bc.pauseMenu.activeSelf ? "shown" : "hidden") + ")");
		} else {
			// The buttons send at most one message per 0.25 s.
			Host.RunSeconds(0.25f);
		}
	}

	static string Slots(ActionTypes[] slots)
	{
		return slots[0] + ", " + slots[1] + ", " + slots[2];
	}

	static string Step(BattleController bc)
	{
		if (bc.BattleState == BattleStates.Bonus) return "bonus";
		// Clamping keeps the array index in 0..2; an ActionStateIndex of 3 reports as slot 3.
		int i = Mathf.Clamp(BattleController.ActionStateIndex, 0, 2);
		return "slot " + (i + 1) + " " + (bc.BattleState == BattleStates.Counter ? "counter " + Game.CounterState[i] : "" + Game.ActionState[i]);
	}

	/// <summary>A side's health change after a step, with the label the battle showed for it.</summary>
	static string Side(UILabel type, float delta, float health)
	{
		if (delta == 0) return F(health);
		// A gain gets a plus sign: health 95 after +15 prints "95 (+15)", followed by the battle's
		// label if one is shown.
		return F(health) + " (" + (delta > 0 ? "+" : "") + F(delta) + (type.text != "" ? " " + type.text : "") + ")";
	}

	static string F(float v)
	{
		// At most one decimal, always with a dot: 12.34 prints "12.3" and 12.0 prints "12".
		return v.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
	}

	static string Sheet(string name)
	{
		// Reads the key "<name>CharacterSheet"; if the key is absent this prints "[]".
		return "[" + PlayerPrefs.GetString(name + "CharacterSheet", "") + "]";
	}
}
