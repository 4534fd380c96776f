using UnityEngine;

/// <summary>
/// Level 11's survival map: a node per gauntlet and per reward, with the character select and ready
/// panels of its SurvivalController (the story map uses the same panels).
/// </summary>
public static partial class Scenes
{
	public static SurvivalController SurvivalMap()
	{
		SurvivalController sc = MapWithSelect("Survival");
		foreach (SurvivalNodeTypes type in new[] { SurvivalNodeTypes.Enemy, SurvivalNodeTypes.Reward })
		{
			int count = type == SurvivalNodeTypes.Enemy ? Survival.Manager.Nodes.Length : Survival.Manager.Rewards.Length;
			for (int i = 0; i < count; i++)
			{
				GameObject n = Blank(type + " " + i, sc.SurvivalUI, null, false);
				SurvivalNodeController node = n.AddComponent<SurvivalNodeController>();
				node.nodeType = type;
				node.nodeIndex = i;
				node.Count = Label("Count", n);
				if (type == SurvivalNodeTypes.Reward) node.Count.gameObject.AddComponent<TweenScale>().enabled = false;
				node.Lock = Mark("Lock", n, "locked");
				node.Check = Mark("Check", n, "done");
				Button(n, n, type == SurvivalNodeTypes.Enemy ? "OnEnter" : "OnGetReward");
				n.SetActive(true);
			}
		}
		sc.gameObject.SetActive(true);
		return sc;
	}

	/// <summary>A SurvivalController (closed) with its map panel, the character select with Ready, and
	/// the ready panel with Go.</summary>
	static SurvivalController MapWithSelect(string name)
	{
		GameObject root = Blank(name, null, null, false);
		SurvivalController sc = root.AddComponent<SurvivalController>();
		sc.SurvivalUI = Blank(name + " Map", root);
		sc.CharacterSelectUI = Blank("Character Select", root, null, false);
		CharacterSelect(sc.CharacterSelectUI);
		Button("Ready", sc.CharacterSelectUI, root, "OnReadyGo");
		sc.ReadyGO = Blank("Ready Go", root, null, false);
		Button("Go", sc.ReadyGO, root, "OnCharacterGo");
		return sc;
	}
}
