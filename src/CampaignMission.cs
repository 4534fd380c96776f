/*
 * A single mission button in the campaign list. `MissionManager` fills its fields after
 * instantiating it, and `OnEnable` refreshes the lock from Campaign data. `OnSelectMission` either
 * broadcasts the unlock popup or stores the map and dialogue state in `Game` and loads scene 8.
 */
using UnityEngine;

public class CampaignMission : MonoBehaviour {
	
	public int missionID = -1;
	public UILabel MissionID;
	
	public UILabel Name;
	public UILabel Setting;
	public UISprite Boss;
	
	public MapStates MapState;
	public DialogueStates DialogueState;
	
	public bool Locked;
	public bool Finished;
	
	public UILabel GoText;
	
	public GameObject Check;
	public GameObject lockstatus;
	
	Localization loc;
	
	void OnEnable () {
		if(Localization.instance != null) OnLocalize (Localization.instance);
		
		UpdateMissionStatus();
	}
	
	void OnLocalize (Localization locale) {
		if (locale)
		{
			loc = locale;
		}
		
		// A result equal to the key "Font" means the locale names no font, so `GoText` keeps its
		// current font.
		string val = loc.Get("Font");
		
		if(val != "Font")
		{
			GameObject g = Resources.Load("Fonts/" + val, typeof(GameObject)) as GameObject;
			GoText.font = g.GetComponent<UIFont>();
		}
	}
	
	void Start () {
		lockstatus.SetActive(Locked);
		Check.SetActive(Finished);
	}
	
	public void UpdateMissionStatus()
	{
		// -1 is the unset default, so the lock is refreshed from Campaign only once
		// `MissionManager` has assigned an index.
		if(missionID != -1) 
		{
			Locked = !Campaign.Manager.Missions[missionID].Unlocked;
			lockstatus.SetActive(Locked);
		}
	}
	
	public void OnSelectMission()
	{
		// The click sound comes from the `MissionManager` on this button's root and is skipped
		// when none is set.
		if(transform.parent.root.GetComponent<MissionManager>().buttonSound) Audio.Manager.PlaySound(transform.parent.root.GetComponent<MissionManager>().buttonSound);
		if(Locked)
		{
			// "LoadPopup" reaches `MissionManager.LoadPopup`, which shows the unlock popup.
			NGUITools.Broadcast("LoadPopup");
		}
		else
		{
			Game.DialogueState = DialogueState;
			Game.MapState = MapState;
			Game.Manager.LoadLevel(8);
		}
	}
}
