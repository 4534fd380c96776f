/*
 * Moves a shop menu between a categories screen and its sub-screens by fading one GameObject into
 * another through Game.Manager. BackFunction holds the action that Escape runs, and each handler
 * sets it to the step that undoes itself. OldBackFunction keeps one saved action for the notice
 * and coin-purchase paths. Many branches test Application.loadedLevel, so the same controller acts
 * differently in each scene. prevUI and previousUI remember which screen to leave from or return
 * to around the coins screen, and most handlers do nothing while a fade runs.
 */
using UnityEngine;

public class ShopController : MonoBehaviour {
	public GameObject CategoriesUI = null;
	public GameObject CoinsUI = null;
	public GameObject AliensUI = null;
	public GameObject ItemsUI = null;
	public GameObject MissionsUI = null;
	public GameObject StatsUI = null;
	public GameObject NoticeUI = null;

	/// <summary>
	/// Restored by OnCancel and OnFinishBuyCoins; only one level is kept, so a second save
	/// overwrites the first.
	/// </summary>
	System.Action OldBackFunction;
	System.Action BackFunction;
	/// <summary>
	/// The screen that was showing when the notice opened; OnYes fades from it to the coins screen.
	/// </summary>
	GameObject ActiveUI = null;
	/// <summary>
	/// In scenes 9, 11, 1 and 4 this is the sub-screen the coins screen was opened from;
	/// OnCoinsExit returns there and picks the matching back action.
	/// </summary>
	GameObject previousUI;
	/// <summary>
	/// In scene 7 this is the last sub-screen opened; OnCoins fades from it and then clears it.
	/// </summary>
	GameObject prevUI;

	// Use this for initialization
	void Start () {
		// Escape starts out leaving the shop, and the alien store is filled once at start if that
		// screen is assigned.
		BackFunction = OnExit;
		if(AliensUI)
			AliensUI.GetComponent<AlienBuyController>().InitializeStore();
	}
	
	// Update is called once per frame
	void Update () {
		// Escape is ignored during a fade and while BackFunction is null, which OnStatsExit sets
		// in scene 9.
		if(BackFunction != null && !Game.Manager.isFading && Input.GetKeyDown(KeyCode.Escape))
			BackFunction();
	}

	/// <summary>
	/// Opens the notice for go and points Escape at OnCancel, saving the old action so that
	/// cancelling restores it.
	/// </summary>
	public void OnNotice(GameObject go)
	{
		ActiveUI = go;
		NoticeUI.SetActiveRecursively(true);
		OldBackFunction = BackFunction;
		BackFunction = OnCancel;
	}

	/// <summary>
	/// Accepting replaces the back action, so Escape then leaves the coins screen instead of
	/// restoring the action saved by OnNotice.
	/// </summary>
	public void OnYes()
	{
		NoticeUI.SetActiveRecursively(false);
		Game.Manager.FadeToObject(ActiveUI, CoinsUI);
		BackFunction = OnCoinsExit;
	}

	public void OnCancel()
	{
		NoticeUI.SetActiveRecursively(false);
		BackFunction = OldBackFunction;
	}

	public void OnBuyCoins()
	{
		OldBackFunction = BackFunction;
	}

	public void OnFinishBuyCoins()
	{
		BackFunction = OldBackFunction;
	}

	public void OnFreeCoins()
	{
		
	}

	public void OnExit()
	{
		if (Game.Manager.isFading) return;

		// Scenes 6, 9, 4 and 11 stay where they are; every other scene asks Game.Manager to load
		// scene 1, and scene 7 also calls PlayButton.
		if(Application.loadedLevel != 6 && Application.loadedLevel != 9 && Application.loadedLevel != 4 && Application.loadedLevel != 11)
			Game.Manager.LoadLevel(1);
		if(Application.loadedLevel == 7)
			Game.Manager.PlayButton();
	}

	public void OnAliens()
	{
		if(Game.Manager.isFading)
			return;

		Game.Manager.FadeToObject(CategoriesUI, AliensUI);
		BackFunction = OnAliensExit;
		if(Application.loadedLevel == 7){
			prevUI = AliensUI;
		}
	}

	public void OnAliensExit()
	{
		if(Game.Manager.isFading)
			return;

		Game.Manager.FadeToObject(AliensUI, CategoriesUI);
		BackFunction = OnExit;
	}

	/// <summary>
	/// Picks which screen to fade from, and BackFunction becomes OnCoinsExit even when no branch
	/// fades.
	/// </summary>
	public void OnCoins()
	{
		if(Game.Manager.isFading)
			return;
		Debug.Log ("called");
		bool cond = Application.loadedLevel == 3 || 
			Application.loadedLevel == 12 ||
				Application.loadedLevel == 13 ||
				Application.loadedLevel == 14 ||
				Application.loadedLevel == 15 ||
				Application.loadedLevel == 16 ||
				Application.loadedLevel == 17 ||
				Application.loadedLevel == 18;
		if (cond) {
			Debug.Log ("No Coins");
			Game.Manager.FadeToObject (CategoriesUI, CoinsUI);
		} else if(Application.loadedLevel == 7 && !AliensUI.activeSelf && !ItemsUI.activeSelf && !StatsUI.activeSelf && !MissionsUI.activeSelf){
			Game.Manager.FadeToObject (CategoriesUI, CoinsUI);
		} else if (Application.loadedLevel == 7 && prevUI != null) {
			Game.Manager.FadeToObject(prevUI, CoinsUI);
			prevUI = null;
		} else if ((Application.loadedLevel == 9 || Application.loadedLevel == 11 || Application.loadedLevel == 1 || Application.loadedLevel == 4) && AliensUI.activeSelf) {
			previousUI = AliensUI;
			Game.Manager.FadeToObject(AliensUI, CoinsUI);
		} else if (Application.loadedLevel == 9 && StatsUI.activeSelf) {
			previousUI = StatsUI;
			Game.Manager.FadeToObject(StatsUI, CoinsUI);
		} else {
			Debug.Log ("Not called");
		}
		
		BackFunction = OnCoinsExit;
		if (Application.loadedLevel == 7) {
			Game.Manager.PlayButton ();
		}
	}

	/// <summary>
	/// Undoes OnCoins. Categories-based scenes go back to categories; scenes 9, 11, 1 and 4 go back
	/// to previousUI, or to the aliens screen if it is unset; scene 6 goes to missions.
	/// </summary>
	public void OnCoinsExit()
	{
		if(Game.Manager.isFading)
			return;

		bool cond = Application.loadedLevel == 7 || 
			Application.loadedLevel == 3 || 
				Application.loadedLevel == 12 || 
				Application.loadedLevel == 13 ||
				Application.loadedLevel == 14 ||
				Application.loadedLevel == 15 ||
				Application.loadedLevel == 16 ||
				Application.loadedLevel == 17 ||
				Application.loadedLevel == 18;
		if (cond) {
			Game.Manager.FadeToObject (CoinsUI, CategoriesUI);
				} else if (Application.loadedLevel == 9 || Application.loadedLevel == 11 || Application.loadedLevel == 1 || Application.loadedLevel == 4) {
			if(previousUI)
				Game.Manager.FadeToObject(CoinsUI, previousUI);
			else
				Game.Manager.FadeToObject(CoinsUI, AliensUI);

		} else if (Application.loadedLevel == 6) {
			Game.Manager.FadeToObject(CoinsUI, MissionsUI);
		}

		// Chooses the back action for the screen just returned to; a scene matching none of these
		// cases, such as 1 outside story mode, keeps OnCoinsExit.
		if(Application.loadedLevel != 9 && Application.loadedLevel != 6 && Application.loadedLevel != 4 && Application.loadedLevel != 11 && Application.loadedLevel != 1 && Application.loadedLevel != 5) {
			BackFunction = OnExit;
		}
		else if(Application.loadedLevel == 6) {
			BackFunction = OnMissionsExit;
		}
		else if(Application.loadedLevel == 9 && previousUI == StatsUI) {
			BackFunction = OnStatsExit;
		}
		else if((Application.loadedLevel == 9 || Application.loadedLevel == 4 || Application.loadedLevel == 11) && previousUI == AliensUI) {
			BackFunction = OnAliensExit;
		}
		else if(Application.loadedLevel == 1 && Game.Mode == GameModes.Story) {
			BackFunction = OnAliensExit;
		}
		else if(Application.loadedLevel == 5 && Game.Mode == GameModes.Multiplayer) {
			BackFunction = OnAliensExit;
		}
		if (Application.loadedLevel == 7) {
			Game.Manager.PlayButton ();
		}
	}

	public void OnItems()
	{
		if(Game.Manager.isFading)
			return;

		Game.Manager.FadeToObject(CategoriesUI, ItemsUI);
		BackFunction = OnItemsExit;
		// In scene 7 each sub-screen opener also records itself in prevUI so that OnCoins can fade
		// from it.
		if(Application.loadedLevel == 7){
			Game.Manager.PlayButton();
			prevUI = ItemsUI;
		}
	}

	public void OnItemsExit()
	{
		if(Game.Manager.isFading)
			return;

		Game.Manager.FadeToObject(ItemsUI, CategoriesUI);
		BackFunction = OnExit;
		if(Application.loadedLevel == 7){
			Game.Manager.PlayButton();
		}
	}

	public void OnMissions()
	{
		if(Game.Manager.isFading)
			return;

		Game.Manager.FadeToObject(CategoriesUI, MissionsUI);
		BackFunction = OnMissionsExit;
		if(Application.loadedLevel == 7){
			Game.Manager.PlayButton();
			prevUI = MissionsUI;
		}
	}

	public void OnMissionsExit()
	{
		if(Game.Manager.isFading)
			return;
		
		Game.Manager.FadeToObject(MissionsUI, CategoriesUI);
		BackFunction = OnExit;
		Game.Manager.PlayButton();
		if(Application.loadedLevel == 7){
			Game.Manager.PlayButton();
		}
	}
	
	public void OnStats()
	{
		if(Game.Manager.isFading)
			return;
		
		Game.Manager.FadeToObject(CategoriesUI, StatsUI);
		BackFunction = OnStatsExit;
		if(Application.loadedLevel == 7){
			Game.Manager.PlayButton();
			prevUI = StatsUI;
		}
	}
	
	public void OnStatsExit()
	{
		if(Game.Manager.isFading)
			return;
		
		Game.Manager.FadeToObject(StatsUI, CategoriesUI);
		// In scene 9, Escape is disabled after leaving stats; in other scenes it goes back to
		// leaving the shop.
		if(Application.loadedLevel != 9)
			BackFunction = OnExit;
		else
			BackFunction = null;
		Game.Manager.PlayButton();
	}
}
