/*
 * Drives the main menu. Buttons load scenes, set the game mode where one applies, and report an
 * app event. The options panel swaps with the main panel through Game.Manager fades. Escape calls
 * whichever back action is current: `BackFunction` starts as `OnExit`, switches to `OnBack` while
 * options are open, and returns to `OnExit` after. `Start` locks and greys the listed buttons
 * until the first node of the first campaign mission is finished.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour
{
	public GameObject mainUI;
	public GameObject optionsUI;
	public UILabel versionLabel;
	public string versionText;
	
	/// <summary>
	/// The Escape action; it is set in `Awake`, so `Update` can call it unguarded.
	/// </summary>
	System.Action BackFunction;
	
	public AudioClip buttonSound;
	
	public Collider col;
	
	public GameObject FreeOresBtn;
	
	public BoxCollider[] buttons;
	public UIWidget[] widgets;
	public GameObject privacyButton;
	
	void Awake()
	{
		if (optionsUI) optionsUI.SetActive(false);
		
		BackFunction = OnExit;
		
		
		versionLabel.text = "GP" + versionText;
		
		// The free-ores button is hidden whenever no takeover named "offerwall" is available.
		Muneris.Takeover.Takeovers.ShowBuiltinUI = true;
		if (!Muneris.Takeover.Takeovers.HasTakeover("offerwall"))
			FreeOresBtn.SetActive (false);
		
	}
	void Start ()
	{
		Input.multiTouchEnabled = false;
		
		// Until the first story node is finished, only the colliders in `buttons` are disabled and
		// the widgets in `widgets` greyed; other menu items stay usable.
		if (!Campaign.Manager.Missions[0].Nodes[0].Finished)
		{ 
			for(int i = 0; i < buttons.Length; i++)
			{
				buttons[i].enabled = false;
			}
			
			for(int i = 0; i < widgets.Length; i++)
			{
				widgets[i].color = Color.gray;
			}
		}

	}
	
	void OnCollider()
	{
		col.enabled  = true;
	}
	
	public void OnOptions()
	{
		Audio.Manager.PlaySound(buttonSound);
		
		Game.Manager.FadeToObject(mainUI, optionsUI);
		// Started by name so `StopCoroutine` can name it; the version flag turns on 0.4 seconds
		// after the fade begins.
		StartCoroutine("DisplayVersion");
		BackFunction = OnBack;
	}
	
	public void OnExit()
	{
		Game.Manager.ShowExitDialog();
	}
	
	public IEnumerator DisplayVersion()
	{
		yield return new WaitForSeconds(.4f);
		
		Game.Manager.DisplayVersion = true;
		StopCoroutine("DisplayVersion");	
	}
	
	public void OnSupport()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
	}
	
	public void OnBack()
	{
		Audio.Manager.PlaySound(buttonSound);	
		Game.Manager.FadeToObject(optionsUI, mainUI);
		// The flag is cleared at once, even if the delayed `DisplayVersion` coroutine has not yet
		// set it.
		Game.Manager.DisplayVersion = false;
		BackFunction = OnExit;
	}
	
	public void OnArcade()
	{
		col.enabled = true;
		Audio.Manager.PlaySound(buttonSound);	
		// The mode is assigned after `LoadLevel` is requested, within the same call, as in the
		// other mode buttons.
		Game.Manager.LoadLevel(4);
		Game.Mode = GameModes.Arcade;
		Muneris.AppEvent.AppEvents.Report("BTN_ARCADE");
	}
	
	public void OnSurvival()
	{
		col.enabled = true;
		Audio.Manager.PlaySound(buttonSound);	
		Game.Manager.LoadLevel(11);
		Game.Mode = GameModes.Survival;
		Muneris.AppEvent.AppEvents.Report("BTN_SURVIVAL");
	}
	
	public void OnLocalize(Localization locale) {}
	
	public void OnMulti()
	{
		col.enabled = true;
		Audio.Manager.PlaySound(buttonSound);	
		Game.Manager.LoadLevel(5);
		Game.Mode = GameModes.Multiplayer;
		Muneris.AppEvent.AppEvents.Report("BTN_MULTIPLAYER");
	}
	
	public void OnShop()
	{
		col.enabled = true;
		Audio.Manager.PlaySound(buttonSound);	
		// Shop and mechanic buttons leave `Game.Mode` unchanged.
		Game.Manager.LoadLevel(7);
		Muneris.AppEvent.AppEvents.Report("BTN_UPGRADES");
	}
	
	public void OnStory()
	{
		col.enabled  = true;
		Audio.Manager.PlaySound(buttonSound);
		Game.Manager.LoadLevel(6);
		Game.Mode = GameModes.Story;
		Muneris.AppEvent.AppEvents.Report("BTN_STORY");
	}
	
	public void OnHome()
	{
		col.enabled = true;
		Audio.Manager.PlaySound(buttonSound);
		Game.Manager.LoadLevel(9);
		Muneris.AppEvent.AppEvents.Report("BTN_MECHANIC");
	}
	
	public void OnMusicUpdate(float fVal)
	{
		Audio.Manager.musicVolume = fVal;
	}
	
	public void OnSoundUpdate(float fVal)
	{
		Audio.Manager.soundVolume = fVal;
	}
	
	public void MoreGames()
	{
		Audio.Manager.PlaySound(buttonSound);	
		Muneris.AppEvent.AppEvents.Report("moreapps");
		Muneris.AppEvent.AppEvents.Report("BTN_MOREAPPS");
	}
	
	public void Support()
	{
		Audio.Manager.PlaySound(buttonSound);	
		Muneris.AppEvent.AppEvents.Report("customersupport");
		Muneris.AppEvent.AppEvents.Report("BTN_CSSUPPORT");
	}
	
	public void Privacy()
	{
		Audio.Manager.PlaySound(buttonSound);
		Application.OpenURL("http://www.studio-site.example/privacy.html");
	}
	
	void ONFbPage()
	{
		Audio.Manager.PlaySound(buttonSound);
		Application.OpenURL("https://m.facebook.com/MechsvsAliens");
	}
	
	void FreeOres()
	{
		Muneris.AppEvent.AppEvents.Report("offerwall");
	}
	
	void Update()
	{
		// No input is handled while the loading UI is up.
		if(Game.Manager.LoadingUI.activeSelf) return;
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Back
			if (!Game.Manager.isFading && !Game.Manager.isLoading && !Game.Manager.LoadingUI.activeSelf)
				BackFunction();
		
			// Home
			if (mainUI.activeSelf && !Game.Manager.isFading && !Game.Manager.isLoading && !Game.Manager.LoadingUI.activeSelf) {
				Debug.Log("Exit Game");
				Application.Quit();
			}	
		}
	}
	
	
}
