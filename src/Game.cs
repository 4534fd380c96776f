/*
 * Keeps a single persistent manager object that drives scene changes through a screen fade, a
 * loading screen with tips, saved coin and run counters, localized dialog text and the store and
 * connection callbacks. Scene changes run in this order: LoadLevel or ReloadLevel records the
 * target and starts a fade-out. FadeCallback then fades back in and starts the NowLoading
 * coroutine. NowLoading loads the scene asynchronously and fades out again, so the next
 * FadeCallback calls EndLoading, which restores the saved State and PlayState. FadeObject and
 * FadeToObject use the same fade to hide or swap UI objects between scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Muneris.Takeover;

public class Game : MonoBehaviour
{
	private static Game instance;
	public Transform FadeUI;
	private TweenColor fadeColor;
	public GameObject LoadingUI;
	public UILabel LoadingLabel;
	public UISprite LoadingActivity;
	public UILabel SurvivalProgress;
	public UISprite SurvivalProgressBG;
	public Transform NotificationUI;
	public UILabel VersionLabel;
	/// <summary>
	/// Fraction from 0 to 1 written by NowLoading; Update shows it as a percentage on the loading
	/// label.
	/// </summary>
	public static float LoadProgress;
	private float LoadStart;
	private float LoadEnd;
	public int targetFPS = 30;
	/// <summary>
	/// Scene index the loading sequence is heading to; FadeCallback compares it with the loaded
	/// level to decide whether to load or to end loading.
	/// </summary>
	private int NextLevel = 1;
	/// <summary>
	/// Set by ReloadLevel and cleared inside NowLoading before its final fade, so FadeCallback
	/// restarts loading only once.
	/// </summary>
	private bool Reloading;
	public static TitleStates TitleState;
	public static DialogueStates DialogueState;
	public static MapStates MapState;
	public static TutorialStates TutorialState;
	public static GameModes Mode;
	public static Character[] Characters;
	public static ActionTypes[] P1Action;
	public static ActionTypes[] P2Action;
	/// <summary>
	/// NextState and NextPlayState hold the states from before loading, because NowLoading
	/// overwrites State with Loading until EndLoading copies them back.
	/// </summary>
	private States NextState;
	private TitleStates NextTitleState;
	private PlayStates NextPlayState;
	private GameObject FadeTarget;
	private GameObject FadeToTarget;
	private GameObject FadeOutTarget;
	private Material fadeMaterial;
	public bool isLoading;
	public bool isFading;
	private float fadeAlpha;
	public CharacterSheet P1;
	public CharacterSheet P2;
	public static int P1Index;
	public static int P2Index;
	public static ArenaEntry BattleArena;
	public static string OkayText;
	private static string NeverAskText;
	private static string LikeThisAppText;
	private static string PleaseRateText;
	private static string NoThanksText;
	private string ConnectErrorText;
	private string ConnectingText;
	public string FreeCoinsAlert;
	public string CoinsPurchaseInternetRequired;
	public string FreeInternetRequiredText;
	public string ConnectingStoreText;
	public string PurchaseFailedText;
	public string NoInternetText;
	public static ActionStates[] ActionState;
	public static ActionStates[] CounterState;
	public static ActionStates BonusState;
	public float P1Health;
	public float P2Health;
	public int P1Special;
	public int P2Special;
	public static float P1DamageTaken;
	public static float P2DamageTaken;
	public static int P1SpecialGained;
	public static int P2SpecialGained;
	public static float AttackExpGain;
	public static float DefenseExpGain;
	public static float BreakExpGain;
	public static float CoinsGained;
	public static int Run;
	public static bool isCameraReady;
	public static Camera ActiveCamera;
	public static bool isConnected;
	public static PlayerSides PlayerSide;
	public static string LocalID;
	public static string RemoteID;
	private bool Initialized;
	public static int Coins;
	public static ItemEntry SelectedItem;
	public static int SelectedItemIndex;
	private FadeDirection fadeDirection = FadeDirection.FadeIn;

	public static States State = States.Title;
	public static PlayStates PlayState = PlayStates.WorldMap;
	public static BattleStates BattleState = BattleStates.Select;
	
	private string QuitTitleText = "Quit";
	private string QuitMessageText = "Are you sure you want to quit?";
	private string CancelText = "Cancel";
	private string QuitText = "Quit";
	
	public string VersionText;
    public bool DisplayVersion;
    public static string Locale;
    public int CoinModifier = 10;
    
	private int characterIndex = 1;
	/// <summary>
	/// Setting the index also caches the matching sheet from Character.Manager.Characters.
	/// </summary>
	public int SelectedCharacter
	{
		get{ return characterIndex; }
		set {
			characterIndex = value;
			characterSelected = Character.Manager.Characters[characterIndex];
		}
	}
	
	private CharacterSheet characterSelected;
	
	public CharacterSheet CharacterSelected
	{
		get
		{
			// Entry 1 is used while nothing is cached; after that each get re-reads the entry at
			// characterIndex.
			if(characterSelected == null)
			{
				characterSelected = Character.Manager.Characters[1];
			}
			else
			{
				characterSelected = Character.Manager.Characters[characterIndex];
			}
			
			return characterSelected;
		}
	}
    
    public GameObject TitleScreen;
    public bool raining;
    
    public void OnsuccessTapJoy (string message)
    {
    	tapJoyMessage.text = message;
    	tapJoyOBJ.SetActive (true);
    }
    
    bool startedGame = false;
    /// <summary>
    /// Argument 0 shows the purchase-loading panel; any other value hides it along with backNutton
    /// and resets the timeout that Update counts.
    /// </summary>
    public void ProcessingIAP (int i)
    {
    	if (i == 0)
    	{
    		loadingIAP.SetActive (true);
    	}
    	else
    	{
    		loadingIAP.SetActive (false);
    		backNutton.SetActive (false);
    		timeOutLoading = 0;
    	}
    }
	
	private float timeOutLoading = 0;
	
	/// <summary>
	/// Lookup order is the cached instance, then any Game in the scene, then the "System/Game
	/// Manager" prefab from Resources. If loading or instantiating the prefab throws, the catch
	/// builds an empty object with a bare Game component, so callers always get an instance.
	/// </summary>
	public static Game Manager
	{
		get 
		{ 
		    if(instance == null)
		    { 
		        instance = (Game)FindObjectOfType(typeof(Game)); 
		    } 
		 
		    if(instance == null) 
		    { 
		        Debug.LogWarning("Game Manager not found! Instantiating from resources.");
		        try {
					GameObject go = (GameObject)Instantiate(Resources.Load("System/Game Manager"));
					go.name = "Game Manager";
					instance = go.GetComponent<Game>();
				}
				catch {
					Debug.LogWarning("Game Manager not found in resources! Creating new instance.");
					GameObject go = new GameObject();
					instance = go.AddComponent<Game>();
					go.name = "Game Manager";
				}
		    } 
		 
		    return instance; 
		} 
	} 
	
   	// Use this for initialization
	void Awake ()
	{
		// Claiming the instance here and keeping it across scene loads stops later Manager calls
		// from creating a second copy.
		instance = this;
		
		DontDestroyOnLoad(instance);
		
		// SecurePrefs needs its keys before LoadPrefs in Start reads any saved value.
		SecurePrefs.keys = new string[5] {  "PREFS_KEY_1",
                                                  "PREFS_KEY_2",
                                                  "PREFS_KEY_3",
                                                  "PREFS_KEY_4",
                                                  "PREFS_KEY_5"
                                              };
                                              
		Application.targetFrameRate = targetFPS;
		
		QualityControl.Manager.AutoDetectQuality();
		
		versionModel = VersionText + "running on " + SystemInfo.deviceModel;
		
		Takeovers.ShowBuiltinUI = true;
	}

	/// <summary>
	/// Losing focus counts as a disconnect; Disconnect does nothing outside multiplayer.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			
		}
		else
		{
			Disconnect();
		}
	}
	
	void OnApplicationQuit()
	{
		instance = null;
		
		PlayerPrefs.Save();
	}
	
	private int currentTip = -1;
	
	/// <summary>
	/// While the "DoneMission3" key is missing and mission index 2 is finished, only tip 2 is
	/// shown, so tips needs at least three entries then. Otherwise the tips cycle: currentTip
	/// starts at -1, so with four tips the calls show 0, 1, 2, 3, then wrap to 0.
	/// </summary>
	public void OnTips ()
	{
		if (!PlayerPrefs.HasKey ("DoneMission3") && Campaign.Manager.Missions[2].Finished)
		{
			currentTip = 2;
		
			for (int i = 0; i < tips.Length; i++)
			{
				tips[i].SetActive (false);
			}
		}
		else
		{
			currentTip ++;
		
			for (int i = 0; i < tips.Length; i++)
			{
				tips[i].SetActive (false);
			}
		
			if (currentTip > tips.Length-1)
			{
				currentTip = 0;
			}
		}

		tips[currentTip].SetActive (true);
	}

	// Use this for initialization
	void Start ()
	{
		//Load game data
		LoadPrefs();

		// The fade tween is fetched here and again lazily in FadeOut and FadeIn, in case either
		// runs first.
		fadeColor = FadeUI.gameObject.GetComponent<TweenColor>();
		
        fadeDirection = FadeDirection.FadeIn;
        fadeColor.Play(true);
        isFading = true;
 
        Debug.Log("Device Language: " + Application.systemLanguage.ToString());
        string deviceLanguage = Application.systemLanguage.ToString ();
    
        // Unity reports "Chinese" for that system language, and it is mapped to "Traditional
        // Chinese". Any other language without a matching TextAsset under Resources/Other falls
        // back to English.
        if (deviceLanguage == "Chinese")
        	deviceLanguage = "Traditional Chinese";
        else
        {
	        TextAsset sLanguage = (TextAsset)Resources.Load ("Other/" + deviceLanguage, typeof (TextAsset));
	        if (sLanguage == null)
	        {
	        	deviceLanguage = "English";
	        }
        }
        
        Localization.instance.currentLanguage = deviceLanguage;
	}
    
    public void RateUS (int i)
    {
    	// 0 hides the rate panel; any other value shows it.
    	rateUs.SetActive (i == 0 ? false : true);
    }
    
    public void OpenRateusURL ()
    {
    	Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.MechsVsAliens");
    	RateUS (0);
    }
    
    public AudioClip buttonSound;
	
	public void StartGame ()
	{
		// Ignored during a fade; otherwise the title screen is hidden once the fade-out finishes.
		if (isFading) { return; }
		
		startedGame = true;
		FadeObject (TitleScreen);
	}
	
	public void ShowExitDialog()
	{
	}
	
    void CloseLoading ()
    {
    	backNutton.SetActive (false);
    	loadingIAP.SetActive (false);
    	timeOutLoading = 0;
    }

	// Update is called once per frame
	void Update ()
	{
		// The first frame loads scene 1 directly without the fade, and it happens only once
		// because Initialized stays true.
		if(!Initialized)
		{
			Application.LoadLevel(1);

			Initialized = true;

			if(DisplayVersion)
			{
				VersionLabel.gameObject.SetActive(true);
				if(VersionLabel.text != versionModel) { VersionLabel.text = versionModel; }
			}
			else
			{
				VersionLabel.gameObject.SetActive(false);
				if(VersionLabel.text != string.Empty) { VersionLabel.text = string.Empty; }
			}
		}
		
		if(!ActiveCamera) { ActiveCamera = Camera.main; }
		
		if(isLoading && !Reloading)
		{
			LoadingLabel.text = Mathf.RoundToInt(LoadProgress*100) + "%";
		}
		
		// The timer grows only while the purchase panel is open. After 15 seconds the message
		// changes and the back button appears, and ProcessingIAP or CloseLoading resets the timer.
		if (loadingIAP.activeSelf)
		{
			timeOutLoading += Time.deltaTime;
			
			if (timeOutLoading >= 15)
			{
				loadingMessage.text = "Process is taking too long press back button to close this page.";
				backNutton.SetActive (true);
			}
			else
			{
				loadingMessage.text = "Please wait. Processing Transaction...";
			}
		}
	}
	
	/// <summary>
	/// Requests made while loading, while fading, or for the scene already loaded are dropped. The
	/// actual load starts in FadeCallback after the fade-out ends.
	/// </summary>
	public void LoadLevel(int iLevel)
	{
		if(isLoading) { return; }
		
		if(!isFading && Application.loadedLevel != iLevel)
		{
			FadeOut();
			NextLevel = iLevel;
			NextState = State;
			NextPlayState = PlayState;
		}
	}
	
	/// <summary>
	/// QuitText and QuitTitleText both take the "Exit" entry, and QuitCallback compares the pressed
	/// button's text with QuitText.
	/// </summary>
	public void OnLocalize(Localization locale)
	{
		Debug.Log("Localizing");
		OkayText 			= locale.Get("Okay");
		NeverAskText 		= locale.Get("NeverAsk");
		LikeThisAppText 	= locale.Get("LikeThisApp");
		PleaseRateText 		= locale.Get("PleaseRate");
		NoThanksText 		= locale.Get("NoThanks");
		NoInternetText		= locale.Get ("NoInternet");
		
		ConnectErrorText	= locale.Get("ConnectError");
		ConnectingText		= locale.Get("Connecting");
		
		FreeCoinsAlert = locale.Get ("FreeCoinsAlert");
		
		QuitTitleText = locale.Get ("Exit");
		QuitMessageText =locale.Get ("ExitMessage");
		CancelText = locale.Get ("Cancel");
		QuitText = locale.Get ("Exit");
		
		PurchaseFailedText = locale.Get ("PurchaseFailed");
		
		Debug.Log (PurchaseFailedText);
		
		CoinsPurchaseInternetRequired = locale.Get ("CoinsInternetRequired");
		FreeInternetRequiredText = locale.Get ("FreeInternetRequired");
		ConnectingStoreText = locale.Get ("ConnectingStore");
	}
	
	/// <summary>
	/// NextLevel is the current scene, so FadeCallback starts NowLoading through the Reloading flag
	/// and not through the level comparison.
	/// </summary>
	public void ReloadLevel()
	{
		if(!isFading)
		{
			Reloading = true;
			
			FadeOut();
			
			NextLevel = Application.loadedLevel;
			NextState = State;
			NextPlayState = PlayState;
		}
	}
	
	/// <summary>
	/// The object is deactivated in FadeCallback once the screen is dark; asking again for the same
	/// target does nothing.
	/// </summary>
	public void FadeObject(GameObject oVal)
	{
		if(!isFading && FadeTarget != oVal)
		{
			FadeOut();
			FadeTarget = oVal;
		}
	}
	
	public void FadeToObject(GameObject oVal)
	{
		if(!isFading && FadeToTarget != oVal)
		{
			FadeOut();
			FadeToTarget = oVal;
		}
	}
	
	/// <summary>
	/// When the fade-out ends, outVal is hidden, inVal is shown and receives OnFadeTo. The
	/// duplicate check looks only at inVal.
	/// </summary>
	public void FadeToObject(GameObject outVal, GameObject inVal)
	{
		if(!isFading && FadeToTarget != inVal)
		{
			FadeOut();
			FadeOutTarget = outVal;
			FadeToTarget = inVal;
		}
	}
	
	public void DisplayLoadingScreen(bool state)
	{
		if(Reloading)
		{
			// Example: with CurrentNodeProgress 3 and the node's EnemyCount 10, the label reads
			// "3/10".
			SurvivalProgress.text = Survival.CurrentNodeProgress + "/" + Survival.Manager.Nodes[Survival.CurrentNodeIndex].EnemyCount;
			LoadingLabel.text = string.Empty;
			SurvivalProgressBG.enabled = true;
			LoadingActivity.enabled = false;
		}
		else
		{
			SurvivalProgress.text = string.Empty;
			SurvivalProgressBG.enabled = false;
			LoadingActivity.enabled = true;
		}
		
		LoadingUI.SetActive(state);
	}
	
	private IEnumerator NowLoading()
	{	
        State = States.Loading;
		
		isLoading = true;
		
		LoadStart = Time.time;
		// The load bar is time-based: it fills linearly over nine seconds. With LoadStart 10, a
		// time of 14.5 gives 0.5 (shown as "50%"), and anything past 19 gives 1. The loop below
		// caps this at 0.9.
		LoadEnd = LoadStart + 9f;
		LoadProgress = 0.0f;
		
		SurvivalProgress.text = string.Empty;
		
		// Scenes 0, 1, 4 to 9 and 11 and Survival mode get no rotating tip. The pending mission-2
		// tip is still shown in those cases.
		if (NextLevel != 0 && NextLevel != 1 && NextLevel != 4 && NextLevel != 5 && NextLevel != 6 && NextLevel != 7 && NextLevel != 8 && NextLevel != 9 && NextLevel != 11 && Mode != GameModes.Survival)
		{
			tipObject.SetActive (true);
			OnTips ();
		}		
		else
		{
			if (Campaign.Manager.Missions[2].Finished && !PlayerPrefs.HasKey ("DoneMission3"))
			{
				tipObject.SetActive (true);
				OnTips ();
			}
			else
			{
				tipObject.SetActive (false);
			}
		}
		
		if(Reloading)
		{
			if(Mode == GameModes.Survival)
			{
				Debug.Log("Reloading in Survival Mode");
				LoadingUI.SetActive(true);
				if(SurvivalProgress) { SurvivalProgress.enabled = true; }
				if(SurvivalProgressBG) { SurvivalProgressBG.enabled = true; }
				LoadingLabel.enabled = false;
				SurvivalProgress.text = Survival.CurrentNodeProgress + "/" + Survival.Manager.Nodes[Survival.CurrentNodeIndex].EnemyCount;
			}

			// Progress waits at no more than 0.9 until the scene is ready.
			AsyncOperation Async = Application.LoadLevelAsync(NextLevel); 
		    while (!Async.isDone)
		    {
		    	LoadProgress = Mathf.InverseLerp(LoadStart, LoadEnd, Time.time);
				LoadProgress = Mathf.Clamp(LoadProgress,0f,0.9f);
		        yield return new WaitForEndOfFrame();
		    }
			
			Resources.UnloadUnusedAssets();
			
			// This closes the remaining gap at one unit per second, so the rest from 0.9 takes
			// about a tenth of a second.
			while(LoadProgress < 1.0f)
			{
				LoadProgress += 1f * Time.deltaTime;
				LoadProgress = Mathf.Clamp(LoadProgress,0f,1f);
				yield return null;
			}
			
			// A reload shows the special tip too, so it counts as its one load.
			if (Campaign.Manager.Missions[2].Finished) PlayerPrefs.SetInt ("DoneMission3", 1);
			
			// Clearing this before the fade lets the next FadeCallback reach EndLoading, because
			// the reloaded scene already matches NextLevel.
			Reloading = false;
			
			FadeOut();
			
			StopCoroutine("NowLoading");
		}
		else
		{
			LoadingLabel.enabled = true;
			if(LoadingUI) { LoadingUI.SetActive(true); }

			AsyncOperation Async = Application.LoadLevelAsync(NextLevel);
		    while (!Async.isDone)
		    {
		    	LoadProgress = Mathf.InverseLerp(LoadStart, LoadEnd, Time.time);
				LoadProgress = Mathf.Clamp(LoadProgress,0f,0.9f);
		        yield return new WaitForEndOfFrame();
		    }
			
			Resources.UnloadUnusedAssets();
			
			while(LoadProgress < 1.0f)
			{
				LoadProgress += 1f * Time.deltaTime;
				LoadProgress = Mathf.Clamp(LoadProgress,0f,1f);
				yield return null;
			}
			
			if (NextLevel != 0 && NextLevel != 1 && NextLevel != 4 && NextLevel != 5 && NextLevel != 6 && NextLevel != 7 && NextLevel != 8 && NextLevel != 9 && NextLevel != 11 && Mode != GameModes.Survival)
			{
				// Holds the finished bar on screen for two seconds so the tip can be read.
				yield return new WaitForSeconds (2f);
				// OnTips showed the special tip here too, so this was its one load.
				if (Campaign.Manager.Missions[2].Finished) PlayerPrefs.SetInt ("DoneMission3", 1);
			}		
			else
			{
				if (Campaign.Manager.Missions[2].Finished && !PlayerPrefs.HasKey ("DoneMission3"))
				{
					yield return new WaitForSeconds (2f);
					PlayerPrefs.SetInt ("DoneMission3", 1);
				}
			}

			FadeOut();
			
			StopCoroutine("NowLoading");
		}
	}
	
	/// <summary>
	/// Only the first call after a load has any effect; it restores the states saved by LoadLevel
	/// or ReloadLevel and hides the loading screen.
	/// </summary>
	public void EndLoading()
	{
		if(isLoading)
		{
			State = NextState;
			PlayState = NextPlayState;
			
			LoadingUI.SetActive(false);
			
			isLoading = false;
		}
	}
	
	/// <summary>
	/// Missing keys are seeded first: Run with 0 and Coins with whatever the static Coins already
	/// holds, 0 unless set earlier.
	/// </summary>
	public void LoadPrefs()
    {
    	if(!SecurePrefs.HasKey("Run"))
		{
			SecurePrefs.SetInt("Run", 0);
		}
		Run = SecurePrefs.GetInt("Run");
		
		if(!SecurePrefs.HasKey("Coins"))
		{
			SecurePrefs.SetInt("Coins", Coins);
		}
		Coins = SecurePrefs.GetInt("Coins");
    }
    
    /// <summary>
    /// Each change is written to SecurePrefs straight away, so the total survives a crash. A
    /// negative amount spends coins with no lower bound check.
    /// </summary>
    public void AddCoins(int amount)
    {
    	Debug.Log("Adding coins: " + amount);
    	Coins += amount;
    	Debug.Log("New Total: " + Coins);
    	SecurePrefs.SetInt("Coins", Coins);
    }
    
    public void OnDisable()
    {
		// Only the stored value goes up; the static Run keeps the count read at start.
		SecurePrefs.SetInt("Run", Run+1);
    }
    
    public void OnSliderChange(float fValue)
	{
		Debug.Log("Slider value is now " + fValue);
	}
	
	public void OnPlay(int iVal)
	{
		LoadLevel(iVal);
	}
    
    private void Load()
    {
		StartCoroutine("NowLoading");
    }
    
    /// <summary>
    /// Only a completed fade-out does anything. It starts the fade-in, then, depending on the
    /// loading flags, it starts NowLoading, or ends loading, or hides and swaps the fade targets.
    /// The isFading check makes repeat calls harmless.
    /// </summary>
    public void FadeCallback()
    {
        if (this.isFading)
        {
            this.isFading = false;
 
            if (this.fadeDirection == FadeDirection.FadeOut)
            {
				FadeIn();
			
				if(Reloading && !isLoading)
				{
					Debug.Log("Reloading scene.");
					StartCoroutine("NowLoading");
				}
				
				// The isLoading check stops a second NowLoading while one is still running.
				if(Application.loadedLevel != NextLevel && !isLoading)
				{
					Debug.Log("Loading scene.");
					Resources.UnloadUnusedAssets();
					StartCoroutine("NowLoading");
				}
				
				if(Application.loadedLevel == NextLevel && isLoading && !Reloading)
				{
					Debug.Log("End loading.");
					EndLoading();
				}
				
				if(FadeTarget)
				{
					Debug.Log("Fading target.");
					FadeTarget.SetActive(false);
					FadeTarget = null;
				}
				
				if(FadeToTarget)
				{
					Debug.Log("Fading into target.");
					if(FadeOutTarget) { FadeOutTarget.SetActive(false); }
					FadeToTarget.SetActive(true);
					FadeToTarget.BroadcastMessage("OnFadeTo", SendMessageOptions.DontRequireReceiver);
					FadeToTarget = null;
				}
			}
		}
    }
    
    public void FadeOut()
    {
    	if(fadeColor)
    	{
			fadeDirection = FadeDirection.FadeOut;
			// Playing the tween in reverse darkens the screen; FadeIn plays it forward.
			fadeColor.Play(false);
			isFading = true;
		}
		else
		{
			fadeColor = FadeUI.gameObject.GetComponent<TweenColor>();
		
			fadeDirection = FadeDirection.FadeOut;
			fadeColor.Play(false);
			isFading = true;
		}
    }
    
    public void FadeIn()
    {
    	if(fadeColor)
    	{
			fadeDirection = FadeDirection.FadeIn;
			fadeColor.Play(true);
			isFading = true;
		}
		else
		{
			fadeColor = FadeUI.gameObject.GetComponent<TweenColor>();
			
			fadeDirection = FadeDirection.FadeOut;
			fadeColor.Play(true);
			isFading = true;
		}
    }
    
    public void OnScan()
    {

    }
    
    
    public void CloseConnection()
    {
    }
    
	public void OnPeerConnected(string peerID)
	{
    }
    
    /// <summary>
    /// Only multiplayer reacts: it reloads if scene 5 is already loaded, and otherwise loads scene
    /// 5. Both go through the normal fade and load path.
    /// </summary>
    public void Disconnect()
    {
    	if(Mode == GameModes.Multiplayer) 
    	{
    		if(Application.loadedLevel == 5)
			{
				Manager.ReloadLevel();
			}
			else
			{
				Manager.LoadLevel(5);
			}
		}
    }
    
	public void LoadArena(string sVal)
	{
		// The string must parse as an integer, because int.Parse throws a FormatException
		// otherwise. Arena.Manager maps that number to a scene index.
		LoadLevel(Arena.Manager.GetIndex(int.Parse(sVal)));
	}
	
	public void onPeerDisconnect(string peerId)
	{
        isConnected = false;
        Debug.Log("Peer " + peerId + " disconected");
        Disconnect();
	}
	
	public void onDeviceConnectError(string deviceName)
	{
        Debug.Log("Peer " + deviceName + " connection error");
        isConnected = false;
		
	}

    public void onConnectCancel(string result)
	{

	}
	
	public void onConnecting(string deviceName)
	{
        Debug.Log("Peer connecting...");
	}
	
	public void onPeerPickerCanceled()
	{
        Debug.Log("PeerPicker Canceled");
	}

    public void QuitCallback(string which)
    {
        // The button label is compared with the localized QuitText, so this depends on OnLocalize
        // having run when the language changes.
        if(which == QuitText)
        {
            Application.Quit();
        }
    }
	
	public void DisableUI()
	{

	}
	
	public void EnableUI()
	{
		NotificationUI.gameObject.SetActive(false);
	}
    
    public void ShowDialog(string text, bool yes, bool no, bool ok)
    {
        NotificationUI.gameObject.SetActive(true);
        // These child paths must exist under NotificationUI, or Find returns null and the
        // following calls throw.
        NotificationUI.transform.Find("UI Panel/Label").GetComponent<UILabel>().text = text;
        NotificationUI.transform.Find("UI Panel/Buttons/YES").gameObject.SetActive(yes);
        NotificationUI.transform.Find("UI Panel/Buttons/NO").gameObject.SetActive(no);
        NotificationUI.transform.Find("UI Panel/Buttons/OK").gameObject.SetActive(ok);
    }
    
    public void OnOk()
    {
    	NotificationUI.gameObject.SetActive(false);
    }
    
    public GameObject rateUs;
    public GameObject tapJoyOBJ;
    public UILabel tapJoyMessage;
    public GameObject loadingIAP;
    
    public GameObject backNutton;
    public UILabel loadingMessage;
    
    public void PlayButton()
	{
		// A missing clip leaves the button silent without an error.
		if(buttonSound)
		{
			Audio.Manager.PlaySound(buttonSound, false);
		}
	}
	
	 public GameObject tipObject;
    public GameObject[] tips;
    
    string versionModel;
    
    private static string _log;

	private bool _initResult;
	
	private bool Loading;
}
