/*
 * One node on a campaign mission map. `OnEnable` shows the lock and check marks from the node's
 * state. `OnEnter` builds player 2 from the node's preset and plays a clip named after that
 * character. It then either builds player 1 and loads the arena scene, or broadcasts character
 * selection. Finally it records the current mission and node in `Campaign`.
 */
using UnityEngine;

public class NodeController : MonoBehaviour {
	
	public int campaignIndex;
	public int nodeIndex;

	public UISprite Hex;
	public UILabel Level;
	
	public GameObject Lock;
	public GameObject Check;
	
	CampaignNode Node;
	
	// Use this for initialization
	void Start () {	
		// The node is cached in `Start`, while `OnEnable`, which runs before `Start`, reads
		// Campaign directly.
		Node = Campaign.Manager.Missions[campaignIndex].Nodes[nodeIndex];
	}
	
	void OnEnable()
	{
		if(Lock)Lock.SetActiveRecursively (!Campaign.Manager.Missions[campaignIndex].Nodes[nodeIndex].Unlocked);
		if(Check)Check.SetActiveRecursively (Campaign.Manager.Missions[campaignIndex].Nodes[nodeIndex].Finished);
	}
	
	public void OnEnter()
	{
		Game.Manager.P2 = Character.Manager.Characters[Node.P2PresetIndex].GenerateCharacter(Node.P2PresetLevel,Node.P2PresetLevel);
		Game.P2Index = Node.P2PresetIndex;
		// The clip path is "Audio/" plus player 2's name.
		Audio.Manager.PlaySound((AudioClip)Resources.Load("Audio/" + Game.Manager.P2.Name, typeof(AudioClip)));
		
		// A preset level above 0 fixes player 1 and loads the arena now; otherwise only the arena
		// is stored, and loading waits for character selection.
		if(Node.P1PresetLevel>0)
		{
			Game.P1Index = Node.P1PresetIndex;
			Game.Manager.P1 = Character.Manager.Characters[Node.P1PresetIndex].GenerateCharacter(Node.P1PresetLevel, Node.P1PresetLevel);
			Game.BattleArena = Arena.Manager.GetArena(Node.LocationIndex);
			Game.Manager.LoadLevel(Game.BattleArena.levelIndex);
		} 
		else
		{
			NGUITools.Broadcast("OnCharacterSelect");
			Game.BattleArena = Arena.Manager.GetArena(Node.LocationIndex);
		}
		
		// Campaign's current mission and node are recorded in both branches so later scenes know
		// which node is being played.
		Campaign.CurrentMission = Campaign.Manager.Missions[campaignIndex];
		Campaign.CurrentMissionIndex = campaignIndex;
		
		Campaign.CurrentNode = Node;
		Campaign.CurrentNodeIndex = nodeIndex;
	}
	

}
