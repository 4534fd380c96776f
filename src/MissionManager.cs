/*
 * Builds the campaign mission list. `Start` creates one `gridItem` per Campaign mission and fills
 * its `CampaignMission` with index, localized labels, boss sprite, map and dialogue states and
 * lock and finish flags. It then asks the `UIGrid` to lay them out. Escape runs `BackFunction`,
 * which `Start` sets to `OnExit`, returning to scene 1 in arcade mode. `LoadPopup`, broadcast by a
 * locked mission, shows the popup; `OnYes` forwards to the shop controller and `OnCancel` closes
 * it.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour {

	public Transform gridParent;
	public UIPanel gridPanel;
	public GameObject gridItem;
	public GameObject PopupUI;
	
	Localization loc;
	UIFont localFont;
	
	System.Action BackFunction;
	
	public AudioClip buttonSound;
	
	void OnEnable () {
		if(Localization.instance != null) OnLocalize (Localization.instance);
	}

	void OnLocalize (Localization locale) {
		if (locale)
		{
			loc = locale;
		}

		// Unlike the other screens, the font is loaded without checking for the "Font" key result,
		// and `Start` applies it to every item's labels.
		string fontVal = loc.Get("Font");
		
		GameObject g = Resources.Load("Fonts/" + fontVal, typeof(GameObject)) as GameObject;
		localFont = g.GetComponent<UIFont>();
	}
	
	void Update () {
		if(Game.Manager.LoadingUI.activeSelf) return;
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Back
			if (!Game.Manager.isFading && !Game.Manager.isLoading && !Game.Manager.LoadingUI.activeSelf)
				BackFunction();
		}
	}

	// Use this for initialization
	void Start () {
		
		// The ad flag is only logged and cleared here.
		if(Campaign.DisplayAd)
		{
			Debug.Log ("Displaying an ad...");
			Campaign.DisplayAd = false;
		}
		
		BackFunction = OnExit;

		for (int i = 0; i < Campaign.Manager.Missions.Length; i++)
		{
			GameObject g = (GameObject)Instantiate(gridItem, Vector3.zero, Quaternion.identity);
			
			g.transform.parent = gridParent;
			// Setting the parent keeps the world scale, so the local scale is reset afterwards to
			// undo the parent's scaling.
			g.transform.localScale = Vector3.one;
			// Zero-padding keeps names in index order when compared as text: index 3 gives "03",
			// index 12 gives "12".
			g.name += ((i < 10) ? "0" + i : i.ToString());
			
			CampaignMission c = g.GetComponent<CampaignMission>();
			c.missionID = i;
			
			if(localFont != null) c.MissionID.font = localFont;
			
			// The displayed number is one-based and padded: index 0 shows "01", index 9 shows
			// "10".
			string temp = ((i+1) < 10) ? "0" + (i+1) : (i+1).ToString();
			
			if(temp != c.MissionID.text) c.MissionID.text = temp;
			
			if(localFont != null) c.Name.font = localFont;
			
			temp = loc.Get("Mission" + (i+1) + "Name");

			if(temp != c.Name.text) c.Name.text = temp;
			
			// An empty translation or one equal to the key, such as "Mission4Name", means no
			// translation, so the mission's own name is shown.
			if(c.Name.text == string.Empty || c.Name.text == ("Mission" + (i+1) + "Name")) {
				c.Name.text = Campaign.Manager.Missions[i].Name;
			}

			if(localFont != null) c.Setting.font = localFont;
			
			temp = loc.Get(Campaign.Manager.Missions[i].Location);
			
			if(temp != c.Setting.text) c.Setting.text = temp;

			// The location falls back only when the translation is empty, not when the key comes
			// back unchanged.
			if(c.Setting.text == string.Empty) 
				c.Setting.text = Campaign.Manager.Missions[i].Location;
			
			c.Boss.spriteName = Campaign.Manager.Missions[i].Boss;
			
			// Mission index 0 gets map state value 1, so the enum must list mission maps in
			// mission order after value 0.
			c.MapState = (MapStates)(i+1);
			c.DialogueState = Campaign.Manager.Missions[i].StartingDialogue;
			c.Locked = !Campaign.Manager.Missions[i].Unlocked;
			
			c.Finished = Campaign.Manager.Missions[i].Finished;
		}
		
		UIGrid grid = gridParent.gameObject.GetComponent<UIGrid>();
		// Asks the grid to lay out all the new children.
		grid.repositionNow = true;
	}
	
	public void OnExit()
	{
		Game.MapState = MapStates.WorldMap;

		if(buttonSound) Audio.Manager.PlaySound(buttonSound);
		Game.Mode = GameModes.Arcade;
		Game.Manager.LoadLevel(1);
	}
	
	public void OnUnlock()
	{
		Game.MapState = MapStates.WorldMap;
		Game.Manager.LoadLevel(10);
	}
	
	public void OnYes() 
	{
		PopupUI.SetActive(false);
		GameObject g = GameObject.FindWithTag("ShopControl");
		// Nothing happens if no "ShopControl"-tagged object exists or it lacks `OnMissions`.
		if(g) g.SendMessage("OnMissions", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnCancel()
	{
		PopupUI.SetActive(false);
	}
	
	public void LoadPopup() 
	{
		PopupUI.SetActive(true);
	}
}
