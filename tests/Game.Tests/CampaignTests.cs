using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CampaignTests
{
	static List<string> log;

	static void Start()
	{
		World.Fresh();
		Boot();
	}

	static void Boot()
	{
		log = new List<string>();
		World.Boot();
		Host.Log = s => log.Add(s);
	}

	static void Loaded(int level)
	{
		Assert.True(Host.RunUntil(() => Application.loadedLevel == level && !Game.Manager.isLoading && !Game.Manager.isFading, 30f));
	}

	/// <summary>Level 6 with its mission grid, entered as the main menu's OnStory does.</summary>
	static MissionManager MissionGrid()
	{
		Game.Mode = GameModes.Story;
		World.Load(6);
		MissionManager m = Scenes.MissionGrid();
		Host.Frames(2);
		return m;
	}

	/// <summary>Level 8's map of a mission: its nodes.</summary>
	static NodeController[] MissionMap(int mission)
	{
		SurvivalController map = Scenes.StoryMap(mission);
		Host.Frame();
		return map.SurvivalUI.GetComponentsInChildren<NodeController>();
	}

	/// <summary>Plays the battle with the player's moves (attacks) until the character panel shows.</summary>
	static void Fight()
	{
		BattleController bc = BattleController.Manager;
		Assert.True(Host.RunUntil(() => {
			if (bc.BattleState == BattleStates.Select && BattleController.ActionIndex < 3
				&& BattleController.P2Action[BattleController.ActionIndex] != ActionTypes.None)
				bc.OnNormalAttack();
			return bc.characterPanel.activeSelf && !Game.Manager.isFading;
		}, 1200f));
	}

	static CampaignMission Item(MissionManager m, string n)
	{
		return m.gridParent.Find("Mission(Clone)" + n).GetComponent<CampaignMission>();
	}

	[Fact]
	public void NodeFromTheMissionGridToItsBattleWonAndTheNextRun()
	{
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		World.Fresh();
		Host.PrefsFile = prefs;
		try
		{
			Host.Reset();
			Scenes.Attach();
			Boot();
			CampaignMission c = Item(MissionGrid(), "00");
			Assert.Equal("01", c.MissionID.text);
			Assert.Equal("The War Begins", c.Name.text);
			Host.Tap(c.gameObject);
			Loaded(8);
			Assert.Equal(DialogueStates.Mission1Start, Game.DialogueState);
			Assert.Equal(MapStates.Mission1, Game.MapState);
			Host.Tap(MissionMap(0)[0].gameObject);
			Loaded(3);
			Assert.True(Game.Manager.P1.Pregen);
			Fight();
			Assert.Contains("AppEvent: FINISH_The War BeginsAlien Brute", log);
			Host.Tap(GameObject.Find("Continue"));
			Loaded(1);
			Assert.Contains("AppEvent: Defeat_the_first_alien_on_Story_Mode", log);
			Assert.Equal(MapStates.Mission1, Game.MapState);

			// A second run reads the progress back from the prefs file.
			Host.Quit();
			Host.Reset();
			Scenes.Attach();
			Boot();
			Host.Tap(Item(MissionGrid(), "00").gameObject);
			Loaded(8);
			NodeController[] nodes = MissionMap(0);
			Assert.True(nodes[0].Check.activeSelf);
			Assert.False(nodes[1].Lock.activeSelf);
			Assert.True(nodes[2].Lock.activeSelf);

			// Node 1 has no P1 preset: character select opens with the arena stored; a fighter, Ready
			// and Go load the arena, where this node's opponent starts at 40% health.
			Host.Tap(nodes[1].gameObject);
			Host.RunSeconds(2f);
			Assert.Equal(8, Application.loadedLevel);
			Assert.Equal(1, Campaign.CurrentNodeIndex);
			Assert.Equal("Alien Stalker", Game.Manager.P2.Name);
			Host.Tap(GameObject.Find("Mission 1/Character Select/Japan Mech"));
			Host.Tap(GameObject.Find("Mission 1/Character Select/Ready"));
			Host.RunSeconds(2f);
			Host.Tap(GameObject.Find("Mission 1/Ready Go/Go"));
			Loaded(3);
			Assert.Equal("Japan Mech", Game.Manager.P1.Name);
			Assert.Equal(Game.Manager.P2.Health / 2.5f, Game.Manager.P2Health);
		}
		finally { Host.PrefsFile = null; File.Delete(prefs); }
	}

	static void Enter(int mission, int node)
	{
		Campaign.CurrentMissionIndex = mission;
		Campaign.CurrentMission = Campaign.Manager.Missions[mission];
		Campaign.CurrentNodeIndex = node;
		Campaign.CurrentNode = Campaign.CurrentMission.Nodes[node];
	}

	[Fact]
	public void NodeEndActionsEndMissionAndTheSpecialTip()
	{
		Start();
		World.Load(8);
		Campaign camp = Campaign.Manager;
		string[] events = { "Finish_the_War_Begins_Mission", "Finish_the_Strike_Two_Mission", "Finish_The_Council_Mission" };
		for (int m = 0; m < 3; m++)
		{
			// The last node: EndMission m, UnlockNext 0, DialogueState Mission{m+1}End, MapState WorldMap.
			Enter(m, 2);
			Game.MapState = MapStates.Mission1;
			Campaign.ProcessActions();
			Assert.True(camp.Missions[m].Finished);
			Assert.True(camp.Missions[m + 1].Nodes[0].Unlocked);
			Assert.Equal((DialogueStates)(2 * m + 2), Game.DialogueState);
			Assert.Equal(MapStates.WorldMap, Game.MapState);
			Assert.Equal(m + 1, PlayerPrefs.GetInt("MissionsCompleted"));
			Assert.Contains("AppEvent: " + events[m], log);
		}
		Assert.True(Campaign.DisplayAd);
		Assert.Equal(1, PlayerPrefs.GetInt("Mission2Finished"));
		Assert.StartsWith("1", PlayerPrefs.GetString("Mission3NodesUnlocked"));
		// A replay counts again.
		Campaign.ProcessActions();
		Assert.Equal(4, PlayerPrefs.GetInt("MissionsCompleted"));

		// A middle node: UnlockNode next (saved, with its milestone) and MapState.
		Enter(1, 0);
		Campaign.ProcessActions();
		Assert.True(camp.Missions[1].Nodes[1].Unlocked);
		Assert.Equal(MapStates.Mission2, Game.MapState);
		Assert.Contains("AppEvent: finish3rdmatch", log);
		Assert.StartsWith("1,1", PlayerPrefs.GetString("Mission1NodesUnlocked"));

		// The indexed overload runs the same kinds but EndMission.
		Campaign.ProcessActions(4, 1);
		Assert.True(camp.Missions[5].Nodes[0].Unlocked);
		Assert.False(camp.Missions[4].Finished);

		// Level: with mission 3 finished, this load shows the special tip, once.
		Campaign.CurrentNode = new CampaignNode { nodeEndActions = new[] { new NodeEndAction { Action = NodeEndActions.Level, Parameter = 1 } } };
		Campaign.ProcessActions();
		Assert.True(Host.RunUntil(() => Game.Manager.tips[2].activeSelf, 10f));
		Assert.False(PlayerPrefs.HasKey("DoneMission3"));
		Loaded(1);
		Assert.Equal(1, PlayerPrefs.GetInt("DoneMission3"));
		Game.Manager.LoadLevel(8);
		Host.RunUntil(() => Game.Manager.isLoading, 10f);
		Host.Frames(2);
		Assert.False(Game.Manager.tipObject.activeSelf);
		Loaded(8);

		// The grid consumes the ad flag, shows the marks; a locked mission opens the popup, Escape exits.
		MissionManager grid = MissionGrid();
		Assert.False(Campaign.DisplayAd);
		Assert.Contains("Displaying an ad...", log);
		Assert.True(Item(grid, "02").Check.activeSelf);
		Assert.False(Item(grid, "02").lockstatus.activeSelf);
		Assert.True(Item(grid, "03").lockstatus.activeSelf);
		Host.Tap(Item(grid, "03").gameObject);
		Assert.True(grid.PopupUI.activeSelf);
		// A mission bought meanwhile shows unlocked when its item is enabled again.
		camp.Missions[3].Unlocked = true;
		Item(grid, "03").gameObject.SetActive(false);
		Item(grid, "03").gameObject.SetActive(true);
		Assert.False(Item(grid, "03").lockstatus.activeSelf);
		Host.PressKey(KeyCode.Escape);
		Loaded(1);
		Assert.Equal(GameModes.Arcade, Game.Mode);
	}

	[Fact]
	public void SaveLoadRoundTripSeedsTheFirstRun()
	{
		World.Fresh();
		Campaign camp = Campaign.Manager;
		// First run: every key is seeded from the data.
		Assert.Equal(1, PlayerPrefs.GetInt("Mission2Unlocked", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("Mission3Unlocked", -1));
		Assert.Equal("1,0,0", PlayerPrefs.GetString("Mission0NodesUnlocked"));
		Assert.Equal("0,0,0,0", PlayerPrefs.GetString("Mission3NodesFinished"));

		camp.Missions[2].Unlocked = false;
		camp.Missions[3].Unlocked = true;
		camp.Missions[1].Finished = true;
		camp.Missions[0].Nodes[1].Unlocked = true;
		camp.Missions[0].Nodes[0].Finished = true;
		camp.SaveMissionStates();
		Object.Destroy(camp.gameObject);
		Host.Frame();

		// The next manager starts from the data and reads the saved flags over it.
		camp = Campaign.Manager;
		Assert.False(camp.Missions[2].Unlocked);
		Assert.True(camp.Missions[3].Unlocked);
		Assert.True(camp.Missions[1].Finished);
		Assert.True(camp.Missions[0].Nodes[1].Unlocked);
		Assert.True(camp.Missions[0].Nodes[0].Finished);
		Assert.False(camp.Missions[0].Nodes[2].Unlocked);
		Assert.False(camp.Missions[0].Finished);

		// Arenas saved before more were added: those read the save, the rest keep their data.
		List<string> errors = new List<string>();
		Host.Log = s => { if (s.StartsWith("Exception")) errors.Add(s); };
		ArrayPrefs.SetIntArray("Arenas", new[] { 1, 1 });
		Arena arena = Arena.Manager;
		Host.Frame();
		Assert.Empty(errors);
		Assert.True(arena.arenas[1].Unlocked);
		Assert.False(arena.arenas[2].Unlocked);
	}

	[Fact]
	public void DialogueTypesMarkupWholeAndNextSkipRules()
	{
		Start();
		World.Load(8);
		DialogueController d = Scenes.Dialogue(null);
		d.key = "Intro";
		d.entries = new List<DialogueEntry> {
			new DialogueEntry { leftImage = "USA Mech", avatarName = "USA Mech", dialogueText = "Go [FF0000]now[-]!", letterPause = 0.1f },
			new DialogueEntry { rightImage = "Alien Brute", avatarName = "Alien Brute", dialogueText = "Never.", letterPause = 0.1f },
		};
		d.endActions = new[] {
			new DialogueAction { Action = EndActions.MapState, Parameter = 1 },
			new DialogueAction { Action = EndActions.DialogueState, Parameter = 0 },
			new DialogueAction { Action = EndActions.Level, Parameter = 6 },
		};
		GameObject next = d.transform.Find("Next").gameObject;
		Game.DialogueState = DialogueStates.Mission1Start;

		// One character per letterPause, the [markup] tag in one step.
		List<string> shown = new List<string>();
		Host.RunUntil(() => { if (!shown.Contains(d.txtDialogue.text)) shown.Add(d.txtDialogue.text); return d.txtDialogue.text.EndsWith("no"); }, 10f);
		Assert.Equal(new[] { "", "G", "Go", "Go ", "Go [FF0000]", "Go [FF0000]n", "Go [FF0000]no" }, shown);
		Assert.Equal("USA Mech", d.sprLeftAvatar.spriteName);
		Assert.Equal("USA Mech", d.txtName.text);
		Assert.False(d.sprRightAvatar.gameObject.activeSelf);

		// Next mid-line completes the line; the next tap advances.
		Host.Tap(next);
		Host.Frame();
		Assert.Equal("Go [FF0000]now[-]!", d.txtDialogue.text);
		Assert.Equal(0, d.entryIndex);
		Host.Tap(next);
		Host.RunSeconds(0.25f);
		Assert.Equal(1, d.entryIndex);
		Assert.StartsWith("N", d.txtDialogue.text);
		Assert.True(d.sprRightAvatar.gameObject.activeSelf);
		Assert.Equal("Alien Brute", d.txtName.text);

		// On the last entry Next ends the dialogue even mid-line: the end actions run.
		Host.Tap(next);
		Assert.Equal(MapStates.Mission1, Game.MapState);
		Assert.Equal(DialogueStates.None, Game.DialogueState);
		Loaded(6);
	}
}
