/*
 * Drives the two-player menu from scanning through character and stage selection to the final
 * ready screen. Each panel fades into the next through Game.Manager, and each step is mirrored to
 * the peer through BluetoothPlayer.Manager. Local handlers such as OnCharacterGo and OnStageBack
 * act and notify the other side, while the Remote methods apply the same change without notifying
 * back. BackFunction holds the handler that Escape runs, and Update keeps it matched to the
 * visible panel. isRemoteDone records that the peer pressed Go first.
 */
using UnityEngine;

public class MultiplayerController : MonoBehaviour {
	
	public GameObject ScanUI;
	public GameObject CharSelectUI;
	public GameObject StageSelectUI;
	public GameObject FinalGO;
	
	public UILabel CharacterGoText;
	public UILabel StageGoText;
	
	public GameObject loadingImage;
	public GameObject loadingImage2;
	
	private bool isRemoteDone;
	private bool isReady;

	private string ReadyKey = "Ready";
	private string WaitKey = "Wait";
	private string GoKey = "Go";
	
	private string ReadyText;
	private string WaitText;
	private string GoText;

	private System.Action BackFunction;

	private ShopController scontroller;

	private	bool	connecting = false;

	private	bool	enemySelecting = false;

	
	private float selectionTime = 0;
	private float connectionTime = 0;
	private float randomTime = 0;

	//INITIALIZE
	void Awake ()
	{
		// Skips the scan screen at once when a connection already exists as the scene starts.
		if (ScanUI.active == true && Game.Mode == GameModes.Multiplayer && Game.isConnected)
		{
			Game.Manager.FadeToObject(ScanUI, CharSelectUI);        
		}
	}
	
	void Start ()
	{	
		BackFunction = OnBack;
		
		// Hands BluetoothPlayer.Manager references to this controller and to the character and
		// stage components.
		CharSelectUI.GetComponent<CharacterSelectController>().InitializeCharacters();
		BluetoothPlayer.Manager.charSel = CharSelectUI.GetComponent<CharacterSelectController>();
		BluetoothPlayer.Manager.mcontroller = gameObject.GetComponent<MultiplayerController>();
		BluetoothPlayer.Manager.scontrol = StageSelectUI.GetComponent<StageSelect>();
		
		if(scontroller == null) {
          scontroller = (ShopController)FindObjectOfType(typeof(ShopController));
        }
	}
	
	void OnEnable()
	{
		if(Localization.instance != null) {
			OnLocalize(Localization.instance);
		}
	}
	
	void OnLocalize(Localization loc)
	{
		string font = loc.Get("Font");
		
		if(font != "Font" && CharacterGoText.font.name != font) {
			GameObject f = (GameObject)Resources.Load("Fonts/"+font,typeof(GameObject));					
			CharacterGoText.font = f.GetComponent<UIFont>();
			StageGoText.font  = f.GetComponent<UIFont>();
		}
		
		// The status texts are cached here and reused by the handlers whenever a label changes.
		ReadyText = loc.Get(ReadyKey);
		Debug.Log(ReadyText);
		WaitText = loc.Get(WaitKey);
		Debug.Log(WaitText);
		GoText = loc.Get(GoKey);
		Debug.Log(GoText);
		
		if(CharacterGoText) {
			CharacterGoText.text = ReadyText;
		}
		
		if(StageGoText) {
			StageGoText.text = ReadyText;
		}
	}
	
	void Update ()
	{
		if (ScanUI.active == true && Game.Mode == GameModes.Multiplayer && Game.isConnected)
		{
			Game.Manager.FadeToObject(ScanUI, CharSelectUI);
			BackFunction = OnCharacterBack;
		}
		
		// Only the P1 side gets the Go text on stage select; the other side sees the loading
		// image.
		if (StageSelectUI.active == true && StageGoText != null)
		{
			if (Game.PlayerSide == PlayerSides.P1)
			{
				if (StageGoText.text != GoText) { StageGoText.text = GoText; }
				
				loadingImage2.SetActive(false);
			}
			else
			{
				if (StageGoText.text != WaitText) { StageGoText.text = string.Empty; }
				
				loadingImage2.SetActive(true);
			}
		}
		
		// While a shop panel is open, the back handler is neither updated nor run by Escape.
		if (scontroller != null) {
			if (scontroller.AliensUI.activeSelf == true || 
				scontroller.CoinsUI.activeSelf == true) {
				return;
			}
		}
		
		// When several panels are active, the later checks win, so ScanUI takes priority, then
		// character select, then stage select, then FinalGO. ScanUI counts only once
		// BluetoothPlayer.Manager is not initializing.
		if (BackFunction != OnReadyBack && FinalGO.activeSelf == true)
		{
			BackFunction = OnReadyBack;
		}

		if (BackFunction != OnStageBack && StageSelectUI.activeSelf == true)
		{
			BackFunction = OnStageBack;
		}

		if (BackFunction != OnCharacterBack && CharSelectUI.activeSelf == true)
		{
			BackFunction = OnCharacterBack;
		}
		
		if (BackFunction != OnBack && !BluetoothPlayer.Manager.initializing && ScanUI.activeSelf == true)
		{
			BackFunction = OnBack;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape) == true)
		{
			BackFunction.Invoke();
		}
	}
	
	public void OnScan()
	{
		BluetoothPlayer.Manager.OnScan();
	}
	
	public void OnBack()
	{
		Game.Mode = GameModes.Arcade;
		
		if(Network.peerType != NetworkPeerType.Disconnected) {
			Network.Disconnect();
		}
		
		BluetoothPlayer.Manager.SelectionModeUI.SetActive(false);
		BluetoothPlayer.Manager.mLoadingPanel.SetActive(false);
		Game.Manager.LoadLevel(1);
	}
	
	public void OnCharacterBack()
	{
		BluetoothPlayer.Log("OnCharacterBack()");
		
		// The peer is told before this side disconnects.
		BluetoothPlayer.Manager.RemoteBack();
		
		Game.Manager.FadeToObject(CharSelectUI, ScanUI);	
				
		if(Network.peerType != NetworkPeerType.Disconnected) {
			Network.Disconnect();
		}
		
		BackFunction = OnBack;
		// Cleared so that after a reconnect, Go waits again for the peer's ready.
		isRemoteDone = false;
		BluetoothPlayer.Manager.CloseConnectionPanels();
	}
	
	public void RemoteBack()
	{
		Game.Manager.FadeToObject(CharSelectUI, ScanUI);
		BluetoothPlayer.Log("RemoteBack()");
				
		if(Network.peerType != NetworkPeerType.Disconnected) {
			Network.Disconnect();
		}
		
		BluetoothPlayer.Manager.SelectionModeUI.SetActive(false);
		BluetoothPlayer.Manager.mLoadingPanel.SetActive(false);
		BackFunction = OnBack;
		isRemoteDone = false;
	}
	
	public void OnCharacterGo()
	{
		if (isReady)
        {
			return;
		}
		
		// If the peer has already sent ready, both sides are ready, so this side moves to stage
		// select and tells the peer. Otherwise it announces ready, blanks the label and shows the
		// loading image.
		if (isRemoteDone)
		{
			Game.Manager.FadeToObject(CharSelectUI, StageSelectUI);	
			BluetoothPlayer.Manager.RemoteCharacterGo();
			
			BackFunction = OnStageBack;
		}
		else
		{
			BluetoothPlayer.Manager.RemoteReady();
			
			if (CharacterGoText) {
				CharacterGoText.text = string.Empty;
			}
			
			loadingImage.SetActive(true);
		}
		
		if (Game.PlayerSide == PlayerSides.P1)
		{
			if (StageGoText) {
				StageGoText.text = GoText;
			}
			
			loadingImage2.SetActive(false);
		}
		else
		{
			if (StageGoText) {
				StageGoText.text = string.Empty;
			}
			
			loadingImage2.SetActive(true);
		}
		
		CharSelectUI.GetComponent<CharacterSelectController>().isReady = true;
	}
	
	public void OnReadyGo()
	{
		Game.Manager.FadeToObject(StageSelectUI, FinalGO);	
		BackFunction = OnReadyBack;
	}
	
	public void OnReadyBack()
	{
		Game.Manager.FadeToObject(FinalGO, StageSelectUI);	
		BackFunction = OnCharacterBack;
	}
	
	public void RemoteReady()
	{
		// Records the peer's ready so the next local OnCharacterGo goes straight to stage select,
		// and sets the waiting label back to Go.
		isRemoteDone = true;
		CharacterGoText.text = GoText;
		
		loadingImage.SetActive(false);
	}
	
	public void RemoteCharacterGo()
	{
		Game.Manager.FadeToObject(CharSelectUI, StageSelectUI);	
		
		BackFunction = OnStageBack;
	}
	
	public void OnStageBack()
	{
		CharSelectUI.GetComponent<CharacterSelectController>().isReady = true;
		
		if (CharacterGoText) {
			CharacterGoText.text = ReadyText;
		}
		
		BluetoothPlayer.Manager.RemoteStageBack();
		Game.Manager.FadeToObject(StageSelectUI, CharSelectUI);	
		
		BackFunction = OnCharacterBack;
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Pausing the app mid-session drops the connection, except on the scan screen or during a
		// level load.
		if (pauseStatus && Game.Mode == GameModes.Multiplayer && !Game.Manager.isLoading && !ScanUI.activeSelf)
		{
		    //Quit!
		    Network.Disconnect();
		}
	}
	
	public void RemoteStageBack()
	{
		CharSelectUI.GetComponent<CharacterSelectController>().isReady = true;
		// Unlike OnStageBack, this clears the peer's ready flag.
		isRemoteDone = false;
		
		if (CharacterGoText) {
			CharacterGoText.text = ReadyText;
		}
		
		Game.Manager.FadeToObject(StageSelectUI, CharSelectUI);	
		BackFunction = OnCharacterBack;
	}


}
