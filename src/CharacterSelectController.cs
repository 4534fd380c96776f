/*
 * Runs a two-player character selection panel. A local pick goes through OnSelect, which stores
 * the character in the shared Game state and plays its clip. In multiplayer, OnSelect also sends
 * the pick's stats as a comma-separated string through the Bluetooth player, and the peer's string
 * arrives in OnEnemySelect, which rebuilds P2 from it. Both paths end in UpdatePanel, which reads
 * Game.Manager.P1 and P2, replaces their avatar prefabs under the slide-in tweens and fills the
 * labels. UpdatePanel needs the Localization cached by OnLocalize first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterSelectController : MonoBehaviour {
	public UILabel P1Name;
	public UILabel P2Name;
	public UILabel P1Health;
	public UILabel P2Health;	
	public UILabel P1Level;
	public UILabel P2Level;
	public UILabel P1Attack;
	public UILabel P2Attack;
	public UILabel P1Defense;
	public UILabel P2Defense;
	public UILabel P1Break;
	public UILabel P2Break;
	public UISprite P1Image;
	public UISprite P2Image;
	public TweenColor P1Fade;
	public TweenPosition P1SlideIn;
	public TweenColor P2Fade;
	public TweenPosition P2SlideIn;
	private CharacterSheet P1;
	private CharacterSheet P2;
	public GameObject PopupUI;
	/// <summary>
	/// Set by the first PingPong call; in multiplayer, OnEnable only makes the default pick once
	/// this is true.
	/// </summary>
	[HideInInspector] public bool isRemoteReady = false;
	/// <summary>
	/// Set by OnConfirm in multiplayer; while it is true OnSelect ignores new picks, and OnEnable
	/// clears it in multiplayer so the player can choose again.
	/// </summary>
	public bool isReady = false;
	/// <summary>
	/// Cached by OnLocalize and read by UpdatePanel for every name lookup; it stays null until
	/// OnLocalize has run.
	/// </summary>
	private Localization loc = null;
	private ArcadeController acontroller;
	private SurvivalController scontroller;
	private MultiplayerController mcontroller;
	/// <summary>
	/// Avatar instances currently shown for P1 and P2; UpdatePanel destroys and replaces them on
	/// every refresh.
	/// </summary>
	private GameObject go1;
	private GameObject go2;
	private Dictionary<string, GameObject> characters = new Dictionary<string, GameObject>();
	/// <summary>
	/// These serve both as localization keys and as label text; OnLocalize overwrites each one with
	/// its translation when one exists, so later lookups use the translated text as the key.
	/// </summary>
	public string LevelPrefix = "Level";
	public string HealthPrefix = "Health";
	// Use this for initialization
	void Start () {
		acontroller = (ArcadeController)FindObjectOfType(typeof(ArcadeController));
	}

	public void InitializeCharacters()
	{
		if(Application.loadedLevel == 1 && Game.Mode != GameModes.Story)
			return;
		if(Application.loadedLevel == 0)
			return;

	}
	
	/// <summary>
	/// Each time the panel is shown, the current locale is applied and index 5 is picked as the
	/// default.
	/// </summary>
	void OnEnable()
	{
		if(Localization.instance != null)
			OnLocalize(Localization.instance);
		if(Game.Mode == GameModes.Multiplayer) {
			if(isRemoteReady) {
				OnSelect(5);
			}
			isReady = false;
		} else {
			OnSelect(5);
			UpdatePanel();
		}
		if(PopupUI)
			PopupUI.SetActive(false);
	}
	
	void OnLocalize(Localization locale) {
		if(locale)
			loc = locale;
		
		string font = loc.Get("Font");
		// A result equal to the key "Font" counts as no override; the font is swapped only when it
		// differs from P1Health's, and the six name, level and health labels all get the same
		// UIFont.
		if (font != "Font" && P1Health.font.name != font) {
			GameObject go = (GameObject)Resources.Load("Fonts/" + font, typeof(GameObject));
			P1Health.font = go.GetComponent<UIFont>();
			P2Health.font = go.GetComponent<UIFont>();
			P1Level.font = go.GetComponent<UIFont>();
			P2Level.font = go.GetComponent<UIFont>();
			P1Name.font = go.GetComponent<UIFont>();
			P2Name.font = go.GetComponent<UIFont>();
		}
		string sHealth = loc.Get(HealthPrefix);
		if (sHealth != HealthPrefix) {
			HealthPrefix = sHealth;
		}
		string sLevel = loc.Get(LevelPrefix);
		if (sLevel != LevelPrefix) {
			LevelPrefix = sLevel;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Game.Mode == GameModes.Multiplayer && Game.isConnected && !isRemoteReady && Time.frameCount % 30 == 0) {
		}
	}
	
	/// <summary>
	/// Only the first call has any effect: it marks the peer ready, answers through the Bluetooth
	/// manager and sends the default pick 5; later calls do nothing while isRemoteReady stays true.
	/// </summary>
	public void PingPong(){
		if(!isRemoteReady) {
			isRemoteReady = true;
			BluetoothPlayer.Manager.PingPong();
			OnSelect(5);
		}
	}
	
	/// <summary>
	/// Redraws both halves from the sheets in Game.Manager, P1 named by its Name key and P2 by its
	/// AltName key; name labels are rewritten only when the text differs.
	/// </summary>
	public void UpdatePanel()
	{
		P1 = Game.Manager.P1;
		P2 = Game.Manager.P2;	
		string s = loc.Get(P1.Name);
		if (s != P1Name.text)
			P1Name.text = s;
		s = loc.Get(P2.AltName);
		if ( s != P2Name.text)
			P2Name.text = s;
		if(go1)
			Destroy(go1);
		Resources.UnloadUnusedAssets();
		// The prefab path comes from the sheet's Name; the instance is parented under the slide-in
		// tween with unit scale so the tween carries it, then both tweens play forward.
		GameObject o = (GameObject)Resources.Load("CharacterAvatar/" + P1.Name, typeof(GameObject));
		if(o)
			go1 = (GameObject)Instantiate(o, P1SlideIn.transform.position, P1SlideIn.transform.localRotation);
		if(go1) {
			go1.name = P1.Name;
			go1.transform.parent = P1SlideIn.transform;
			go1.transform.localScale = new Vector3(1,1,1);
			if(P1Fade != null)
				P1Fade.Play(true);
			if(P1SlideIn != null)
				P1SlideIn.Play(true);
		}
		// NGUI colour markup tints only the prefix, so prefix "Health" and health 120 show as
		// "Health 120" with the first word coloured.
		P1Health.text = "[7ba006]" + HealthPrefix + "[-] " + P1.Health;
		P1Level.text = "[7ba006]" + LevelPrefix + "[-] " + P1.Level;
		P1Attack.text = P1.Attack.ToString();
		P1Defense.text = P1.Defense.ToString();
		// The Break label shows the sheet's Throw value.
		P1Break.text = P1.Throw.ToString();
		if(go2)
			Destroy(go2);
		Resources.UnloadUnusedAssets();
		o = (GameObject)Resources.Load("CharacterAvatar/" + P2.Name, typeof(GameObject));
		if(o)
			go2 = (GameObject)Instantiate(o, P2SlideIn.transform.position, P2SlideIn.transform.localRotation);
		if(go2) {
			go2.name = P2.Name;
			// Plays P2's voice clip, only when P2's avatar loaded.
			Audio.Manager.PlaySound((AudioClip)Resources.Load("Audio/" + P2.Name, typeof(AudioClip)));
			go2.transform.parent = P2SlideIn.transform;
			go2.transform.localScale = new Vector3(1,1,1);
			if(P2Fade != null)
				P2Fade.Play(true);
			if(P2SlideIn != null)
				P2SlideIn.Play(true);
		}
		P2Health.text = "[7ba006]" + HealthPrefix + "[-] " + P2.Health;
		P2Level.text = "[7ba006]" + LevelPrefix + "[-] " + P2.Level;
		P2Attack.text = P2.Attack.ToString();
		P2Defense.text = P2.Defense.ToString();
		P2Break.text = P2.Throw.ToString();
		Debug.Log(P2.Name);
	}
	
	/// <summary>
	/// Makes character index iVal the local P1; the P1 tweens are reset only when the index
	/// changes.
	/// </summary>
	public void OnSelect(int iVal)
	{
		if(Game.Mode == GameModes.Multiplayer && isReady)
			return;
		if(Game.P1Index != iVal) {
			if(P1Fade)
				P1Fade.Reset();
			if(P1SlideIn)
				P1SlideIn.Reset();
		}
		Game.P1Index = iVal;
		Game.Manager.P1 = Character.Manager.GetCharacter(iVal);
		// In survival, AssignEnemy runs after P1 is stored, so it sees the new pick.
		if(Game.Mode == GameModes.Survival)
			Survival.Manager.AssignEnemy();
		Audio.Manager.PlaySound((AudioClip)Resources.Load("Audio/" + Game.Manager.P1.Name, typeof(AudioClip)));
		// The message format read by OnEnemySelect(string) is
		// level,health,attack,defense,throw,index; for example level 3, health 120, attack 1.5,
		// defense 2, throw 0.5 and index 5 give "3,120,1.5,2,0.5,5".
		string s = Game.Manager.P1.Level + "," +
				   Game.Manager.P1.Health + "," +
				   Game.Manager.P1.Attack + "," +
				   Game.Manager.P1.Defense + "," +
				   Game.Manager.P1.Throw + "," +
				   iVal;
		if(Game.Mode == GameModes.Multiplayer) {
			Debug.Log("OnSelect:" + s + "");
			BluetoothPlayer.Manager.OnEnemySelect(s);
		}
		UpdatePanel();		
		// The controller for the current mode is looked up once and then kept.
		if(Game.Mode == GameModes.Multiplayer && mcontroller == null)
			mcontroller = (MultiplayerController)FindObjectOfType(typeof(MultiplayerController));
		if(Game.Mode == GameModes.Arcade && acontroller == null)
			acontroller = (ArcadeController)FindObjectOfType(typeof(ArcadeController));
		if(Game.Mode == GameModes.Survival && scontroller == null)
			scontroller = (SurvivalController)FindObjectOfType(typeof(SurvivalController));
	}
	
	/// <summary>
	/// Rebuilds P2 from the peer's message by field position; empty input, fewer than six fields,
	/// any field that fails to parse or an index outside the character list drops the message with
	/// no change, and extra fields are ignored.
	/// </summary>
	public void OnEnemySelect(string sVal)
	{
		Debug.Log ("OnEnemySelect: " + sVal);
		if(string.IsNullOrEmpty(sVal))
			return;
		string[] s = sVal.Split(","[0]);
		if(s.Length < 6)
			return;
		int iIndex;
		int level;
		int health;
		float attack;
		float defense;
		float breakVal;
		if(!int.TryParse(s[5], out iIndex) ||
		   !int.TryParse(s[0], out level) ||
		   !int.TryParse(s[1], out health) ||
		   !float.TryParse(s[2], out attack) ||
		   !float.TryParse(s[3], out defense) ||
		   !float.TryParse(s[4], out breakVal))
			return;
		if(iIndex < 0 || Character.Manager.Characters == null || iIndex >= Character.Manager.Characters.Count())
			return;
		Game.P2Index = iIndex;
		// The character is generated at the sent level, passed as both arguments, and its stats
		// are then overwritten with the sent values so both devices show the same numbers.
		Game.Manager.P2 = Character.Manager.Characters[iIndex].GenerateCharacter(level, level);
		Game.Manager.P2.Health = health;
		Game.Manager.P2.Attack = attack;
		Game.Manager.P2.Defense = defense;
		Game.Manager.P2.Throw = breakVal;
		// The P2 tweens are reset so that UpdatePanel replays them from the start.
		if(P2Fade)
			P2Fade.Reset();
		if(P2SlideIn)
			P2SlideIn.Reset();
		
		UpdatePanel();
	}
	
	/// <summary>
	/// Takes P2 straight from the character manager by index, without the stat override or tween
	/// reset of the string version.
	/// </summary>
	public void OnEnemySelect(int iVal)
	{
		Debug.Log(""+iVal);
		Game.P2Index = iVal;
		Game.Manager.P2 = Character.Manager.GetCharacter(iVal);
		UpdatePanel();
	}
	
	/// <summary>
	/// The pick is locked only in multiplayer; in other modes this does nothing.
	/// </summary>
	public void OnConfirm()
	{
		if(Game.Mode == GameModes.Multiplayer) {
			isReady = true;
		}
			
	}
	
	public void OnEnemyConfirm()
	{
	}
	
	public void OnP1Animate() {
		P1Fade.Reset();
		P1SlideIn.Reset();
	}
	
	/// <summary>
	/// OnLocked opens the popup; OnUnlock and OnCancel close it, and OnUnlock also asks
	/// Game.Manager to load scene index 10.
	/// </summary>
	public void OnLocked()
	{
		PopupUI.SetActive(true);
	}
	
	public void OnUnlock()
	{
		Game.Manager.LoadLevel(10);
		PopupUI.SetActive(false);
	}
	
	public void OnCancel()
	{
		PopupUI.SetActive(false);
	}
}
