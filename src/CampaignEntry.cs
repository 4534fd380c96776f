/*
 * Serializable campaign record holding display text, unlock and finish flags, nodes and starting
 * dialogue.
 */
using System;
using UnityEngine;

[Serializable]
public class CampaignEntry
{
	public string Name;
	public string Desc;
	public string Location;
	public string Boss;
    public bool Unlocked;
    public bool Finished;
    public CampaignNode[] Nodes;
	public DialogueStates StartingDialogue;
}
