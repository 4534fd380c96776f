using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story's screens: level 6's mission grid, level 8's map of a mission with its dialogue and the
/// character select its nodes open, and level 2's tutorial over the battle HUD.
/// </summary>
public static partial class Scenes
{
	/// <summary>Level 6: the mission manager, its grid, a grid item template and the locked popup.</summary>
	public static MissionManager MissionGrid()
	{
		GameObject root = Blank("Missions", null, null, false);
		MissionManager m = root.AddComponent<MissionManager>();
		m.gridPanel = Add<UIPanel>("Panel", root);
		m.gridParent = Add<UIGrid>("Grid", m.gridPanel.gameObject).transform;
		m.PopupUI = Blank("Popup", root, null, false);
		Button("Yes", m.PopupUI, root, "OnYes");
		Button("Unlock", m.PopupUI, root, "OnUnlock");
		Button("Cancel", m.PopupUI, root, "OnCancel");
		GameObject item = Blank("Mission", Blank("Templates", root, null, false));
		CampaignMission c = item.AddComponent<CampaignMission>();
		c.MissionID = Label("ID", item);
		c.Name = Label("Name", item);
		c.Setting = Label("Setting", item);
		c.Boss = Add<UISprite>("Boss", item);
		c.GoText = Label("Go", item);
		c.Check = Mark("Check", item, "done");
		c.lockstatus = Mark("Lock", item, "locked");
		m.gridItem = Button(item, null, "OnSelectMission");
		root.SetActive(true);
		return m;
	}

	/// <summary>Level 8: the mission's nodes on its map, the character select and ready panels that
	/// answer a node's OnCharacterSelect, and the dialogue of Game.DialogueState over them.</summary>
	public static SurvivalController StoryMap(int mission)
	{
		SurvivalController sc = MapWithSelect("Mission " + (mission + 1));
		for (int i = 0; i < Campaign.Manager.Missions[mission].Nodes.Length; i++)
		{
			GameObject go = Blank("Node " + i, sc.SurvivalUI, null, false);
			NodeController node = go.AddComponent<NodeController>();
			node.campaignIndex = mission;
			node.nodeIndex = i;
			node.Lock = Mark("Lock", go, "locked");
			node.Check = Mark("Check", go, "done");
			Button(go, null, "OnEnter").SetActive(true);
		}
		if (Game.DialogueState != DialogueStates.None) Dialogue(sc.gameObject);
		sc.gameObject.SetActive(true);
		return sc;
	}

	/// <summary>The dialogue with Next and Skip. Its lines are the scene's data, which can't be had: one
	/// blank entry, filled from the language file if it holds the key's lines. Mission 1's start
	/// dialogue goes on to the tutorial; the others end and leave the map.</summary>
	public static DialogueController Dialogue(GameObject parent)
	{
		GameObject root = Blank("Dialogue", parent, null, false);
		DialogueController d = root.AddComponent<DialogueController>();
		d.key = Game.DialogueState.ToString();
		d.sprSceneBG = Add<UISprite>("Scene", root);
		d.sprLeftAvatar = Add<UISprite>("Left Avatar", root);
		d.sprRightAvatar = Add<UISprite>("Right Avatar", root);
		d.txtName = Label("Speaker", root);
		d.txtDialogue = Label("Line", root);
		d.entries = new List<DialogueEntry> { new DialogueEntry { avatarName = "", dialogueText = "" } };
		d.endActions = Game.DialogueState == DialogueStates.Mission1Start
			? new[] { new DialogueAction { Action = EndActions.TutorialState, Parameter = 2 } }
			: new[] { new DialogueAction { Action = EndActions.DialogueState, Parameter = (int)DialogueStates.None } };
		Button("Next", root, root, "OnNext");
		Button("Skip", root, root, "OnSkip");
		root.SetActive(true);
		return d;
	}

	/// <summary>Level 2: the tutorial's step panels, its screen button, and the battle HUD's buttons it
	/// enables and disables.</summary>
	public static TutorialController Tutorial()
	{
		BattleController bc = BattleController.Manager;
		Transform hud = bc.transform.Find("Life Bars");
		GameObject t = Blank("Tutorial", null, null, false);
		TutorialController tc = t.AddComponent<TutorialController>();
		tc.Panels = new GameObject[28];
		for (int i = 0; i < 28; i++) tc.Panels[i] = Blank("Panel " + i, t);
		tc.ScreenTap = Button("Tutorial Screen", t, t, "OnNextPress").GetComponent<BoxCollider>();
		tc.BtnAttack = Col(hud, "Actions/Category Menu/Attack Button");
		tc.BtnDefend = Col(hud, "Actions/Category Menu/Defend Button");
		tc.BtnThrow = Col(hud, "Actions/Category Menu/Throw Button");
		tc.BtnSpecial = Col(hud, "Special Button");
		tc.Actions = Col(hud, "Actions/Category");
		tc.actions = new[] { Col(hud, "Actions/Attack Menu/Normal Attack"), Col(hud, "Actions/Attack Menu/Fast Attack"),
			Col(hud, "Actions/Attack Menu/Charge Attack"), Col(hud, "Actions/Break Menu/Normal Break"),
			Col(hud, "Actions/Break Menu/Damage Break"), Col(hud, "Actions/Break Menu/Health Break"),
			Col(hud, "Actions/Defense Menu/Block"), Col(hud, "Actions/Defense Menu/Taunt"), Col(hud, "Actions/Defense Menu/Counter") };
		tc.pause = Col(hud, "Pause Button");
		tc.BattleControls = bc;
		t.SetActive(true);
		return tc;
	}

	static BoxCollider Col(Transform hud, string path)
	{
		return hud.Find(path).GetComponent<BoxCollider>();
	}
}
