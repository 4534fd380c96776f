using UnityEngine;

/// <summary>
/// One fight of a story mission: the preset fighters (a P1 preset level of 0 lets the player
/// choose), the arena, the saved unlocked/finished flags and the actions run when it is won.
/// </summary>
[System.Serializable]
public class CampaignNode
{
	public bool Unlocked;
	public bool Finished;
	public NodeEndAction[] nodeEndActions;
	
	public int P1PresetIndex;
	public int P1PresetLevel;
	public int P2PresetIndex;
	public int P2PresetLevel;
	
	public int LocationIndex;
}
