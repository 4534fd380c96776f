/*
 * Sets up the Bluetooth link and relays local game events to the networked BluetoothController. On
 * the server, the plugin's listening-started event starts a Unity network server on Port. On the
 * client, a finished Bluetooth connect makes Unity networking connect to LocalIp on the same port.
 * Once Unity networking is up, each side network-instantiates remotePlayer and keeps its
 * BluetoothController in player, which every relay method uses to send RPCs. Manager finds the
 * scene instance lazily, and the static Log buffer feeds a debug view toggled with the Menu key.
 */
using UnityEngine;
using System.Net.Sockets;

public class BluetoothPlayer : MonoBehaviour
{
    const string LocalIp = "127.0.0.1";
    /// <summary>
    /// The same Port is used for the plugin's server and connect calls and for Unity's Network
    /// server and connect, so both layers agree on it.
    /// </summary>
    const int Port = 28000;
    public GameObject SelectionModeUI;
    public GameObject remotePlayer;
	public GameObject mLoadingPanel;
	public UILabel createLabel;
	
	[HideInInspector]
	public BluetoothController player;
	
	public bool initializing;
	
    [HideInInspector]
    public ArcadeController acontroller;
    [HideInInspector]
    public CharacterSelectController charSel;
    [HideInInspector]
    public MultiplayerController mcontroller;
    [HideInInspector]
    public StageSelect scontrol;
	
	const string AndroidServiceUuid = "069cf6d4-c0f8-4d21-a7d2-673b860c547e";
	bool _initResult = false;

	/// <summary>
	/// The getter reports Game.isConnected. The setter runs this side's handshake step whatever
	/// value is assigned, and it stores the value last. Both branches send CharRemoteReady and set
	/// Game.PlayerSide, and both hide the selection and loading UI.
	/// </summary>
	public bool Ready{
		get{
			return Game.isConnected;
		}
		set{
			if(Network.isServer)
			{
				// Dereferences player without a check, so it relies on the controller assigned in
				// OnServerInitialized or OnConnectedToServer.
				player.ServerIsReady();
				initializing = false;
				Debug.Log("Server ready");
				player.CharRemoteReady();
				Game.PlayerSide = PlayerSides.P1;
			}
			else
			{
				Debug.Log("Client ready");
				player.CharRemoteReady();
				Game.PlayerSide = PlayerSides.P2;
			}
			
			SelectionModeUI.SetActive(false);
			mLoadingPanel.SetActive(false);
			Game.isConnected = value;
			
		}
	}
	
	private static string _log = string.Empty;
	/// <summary>
	/// Appends to a static buffer shared by all instances and also writes to the Unity console.
	/// Only the Clear button in OnGUI empties the buffer.
	/// </summary>
	public static void Log(string text)
	{
		_log = _log + " "+ text + "\r\n";
		Debug.Log(text);
	}
	private Vector2 _logScrollPosition;
	
    private static BluetoothPlayer instance = null;
    /// <summary>
    /// Caches the first BluetoothPlayer found. A destroyed cached instance compares equal to null,
    /// so it is searched for again. Returns null when the scene has none.
    /// </summary>
    public static BluetoothPlayer Manager
    {
        get
        {
            if (instance == null)
            {
                instance = (BluetoothPlayer)FindObjectOfType(typeof(BluetoothPlayer));
            }

            return instance;
        }
    }

	/// <summary>
	/// Holds the role to start once onBluetoothAdapterEnabled arrives after RequestBluetoothEnable.
	/// </summary>
	BluetoothMultiplayerMode _desiredMode = BluetoothMultiplayerMode.NONE;

    public bool enableDebug = false;
    private bool showLogs = false;
    void Awake()
	{
		_initResult = BluetoothMultiplayerAndroid.Init(AndroidServiceUuid);
		BluetoothMultiplayerAndroid.SetVerboseLog(true);
		BluetoothMultiplayerAndroidManager.onBluetoothListeningStartedEvent += onBluetoothListeningStarted;
		BluetoothMultiplayerAndroidManager.onBluetoothListeningCanceledEvent += onBluetoothListeningCanceled;
		BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnabledEvent  += onBluetoothAdapterEnabled;
		BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnableFailedEvent  += onBluetoothAdapterEnableFailed;
		BluetoothMultiplayerAndroidManager.onBluetoothAdapterDisabledEvent  += onBluetoothAdapterDisabled;
		
		BluetoothMultiplayerAndroidManager.onBluetoothConnectedToServerEvent += onBluetoothConnectedToServer;
		BluetoothMultiplayerAndroidManager.onBluetoothConnectToServerFailedEvent += onBluetoothConnectToServerFailed;
		BluetoothMultiplayerAndroidManager.onBluetoothDisconnectedFromServerEvent += onBluetoothDisconnectedFromServer;
		
		BluetoothMultiplayerAndroidManager.onBluetoothClientConnectedEvent += onBluetoothClientConnected;
		BluetoothMultiplayerAndroidManager.onBluetoothClientDisconnectedEvent += onBluetoothClientDisconnected;
	
		BluetoothMultiplayerAndroidManager.onBluetoothDevicePickedEvent += onBluetoothDevicePicked;
		
		createLabel.text = string.Empty;

        // The same null-only lookups are repeated in AssignControllers.
        if (charSel == null)
        {
            charSel = (CharacterSelectController)FindObjectOfType(typeof(CharacterSelectController));
        }
        if (acontroller == null)
        {
            acontroller = (ArcadeController)FindObjectOfType(typeof(ArcadeController));
        }
        if (mcontroller == null)
        {
            mcontroller = (MultiplayerController)FindObjectOfType(typeof(MultiplayerController));
        }

        if (scontrol == null)
        {
            scontrol = (StageSelect)FindObjectOfType(typeof(StageSelect));
        }
	}

	// The plugin's events are static, so a destroyed player must leave them.
	void OnDestroy()
	{
		BluetoothMultiplayerAndroidManager.onBluetoothListeningStartedEvent -= onBluetoothListeningStarted;
		BluetoothMultiplayerAndroidManager.onBluetoothListeningCanceledEvent -= onBluetoothListeningCanceled;
		BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnabledEvent  -= onBluetoothAdapterEnabled;
		BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnableFailedEvent  -= onBluetoothAdapterEnableFailed;
		BluetoothMultiplayerAndroidManager.onBluetoothAdapterDisabledEvent  -= onBluetoothAdapterDisabled;
		
		BluetoothMultiplayerAndroidManager.onBluetoothConnectedToServerEvent -= onBluetoothConnectedToServer;
		BluetoothMultiplayerAndroidManager.onBluetoothConnectToServerFailedEvent -= onBluetoothConnectToServerFailed;
		BluetoothMultiplayerAndroidManager.onBluetoothDisconnectedFromServerEvent -= onBluetoothDisconnectedFromServer;
		
		BluetoothMultiplayerAndroidManager.onBluetoothClientConnectedEvent -= onBluetoothClientConnected;
		BluetoothMultiplayerAndroidManager.onBluetoothClientDisconnectedEvent -= onBluetoothClientDisconnected;
	
		BluetoothMultiplayerAndroidManager.onBluetoothDevicePickedEvent -= onBluetoothDevicePicked;
	}
	
    void Update()
    {
        if (enableDebug && Input.GetKeyDown(KeyCode.Menu))
        {
            showLogs = !showLogs;
            Debug.Log("ShowLogs:" + showLogs);
        }
    }

    void OnGUI()
    {
        if (showLogs)
        {
            GUILayout.Space(190);
            _logScrollPosition = GUILayout.BeginScrollView(_logScrollPosition, GUILayout.MaxHeight(Screen.height - 190), GUILayout.MinWidth(Screen.width - 10), GUILayout.ExpandHeight(false));
            GUILayout.Label(_log, GUILayout.ExpandHeight(true));
            GUILayout.EndScrollView();

            if (GUILayout.Button("Clear"))
            {
                _log = string.Empty;
            }
        }
    }

    /// <summary>
    /// Only references that are null, including ones whose objects Unity has destroyed, are looked
    /// up again, so live assignments are kept.
    /// </summary>
    public void AssignControllers()
    {
        if (charSel == null)
        {
            charSel = (CharacterSelectController)FindObjectOfType(typeof(CharacterSelectController));
        }
        if (acontroller == null)
        {
            acontroller = (ArcadeController)FindObjectOfType(typeof(ArcadeController));
        }
        if (mcontroller == null)
        {
            mcontroller = (MultiplayerController)FindObjectOfType(typeof(MultiplayerController));
        }

        if (scontrol == null)
        {
            scontrol = (StageSelect)FindObjectOfType(typeof(StageSelect));
        }
    }
	
	public void OnScan()
	{
		SelectionModeUI.SetActive(true);
	}

    public void PingPong()
    {
        // Sends are skipped while no network controller exists. The OnEnemySelect overloads log in
        // that case, while the battle relays at the end have no check.
        if (player)
        {
            player.PingPong();
        }
    }

    public void OnEnemySelect(string sVal)
    {
        if (player)
        {
            player.PlayerSelect(sVal);
        }
        else
        {
            Debug.Log("BluetoothController is null");
        }
    }

    public void OnEnemySelect(int iVal)
    {
        if (player)
        {
            player.PlayerSelect(iVal);
        }
        else
        {
            Debug.Log("BluetoothController is null");
        }
    }
    public void RemoteBack()
    {
        if (player)
        {
            player.RemoteBack();
        }
    }

    public void RemoteCharacterGo()
    {
        if (player)
        {
            player.RemoteCharacterGo();
        }
    }

    public void RemoteReady()
    {
        if (player)
        {
            player.RemoteReady();
        }
    }

    public void RemoteStageBack()
    {
        if (player)
        {
            player.RemoteStageBack();
        }
    }

    public void RemoteSelect(string sVal)
    {
        if (player)
        {
            player.RemoteSelect(sVal);
        }
    }

    public void RemoteGo()
    {
        if (player)
        {
            player.RemoteGo();
        }
    }
	
	/// <summary>
	/// Leaves Unity networking only when a peer type is set, then marks the game disconnected. The
	/// Bluetooth link is not closed here.
	/// </summary>
	public void CloseConnectionPanels()
    {
		if(Network.peerType != NetworkPeerType.Disconnected)
		{
			Network.Disconnect();
		}
		Game.isConnected = false;
		
        SelectionModeUI.SetActive(false);
		Log("CloseConnectionPanels()");
	}
	
	/// <summary>
	/// Server path: with Bluetooth on, it drops any old Unity connection and asks the plugin for a
	/// server, and onBluetoothListeningStarted then starts Unity's server. With Bluetooth off, it
	/// records LISTENER and asks to enable the adapter, and onBluetoothAdapterEnabled continues
	/// from there.
	/// </summary>
	public void CreateServer()
	{
		if(BluetoothMultiplayerAndroid.IsBluetoothEnabled())
		{
			Game.isConnected = false;
			Network.Disconnect();
	        mLoadingPanel.SetActive(true);
			createLabel.text = "Initializing Server.....";
			
			initializing = true;
			
			
			Log("ConnectToServer():Initializing Server.....");
			
			BluetoothMultiplayerAndroid.InitializeServer((ushort)Port);
			
		}
		else
		{
			Log("CreateServer():Request BluetoothEnable");
			_desiredMode = BluetoothMultiplayerMode.LISTENER;
			BluetoothMultiplayerAndroid.RequestBluetoothEnable();
		}
	}
	/// <summary>
	/// Client path: picking a device from the list leads to onBluetoothDevicePicked, then
	/// onBluetoothConnectedToServer, then Network.Connect and finally OnConnectedToServer.
	/// </summary>
	public void ConnectToServer()
	{
		if(BluetoothMultiplayerAndroid.IsBluetoothEnabled())
		{
			Log("ConnectToServer():bluetooth is enabled");
			Game.isConnected = false;
			Network.Disconnect();
			
			BluetoothMultiplayerAndroid.ShowDeviceList();
			
			Log("ConnectToServer():Client showlist");
		}
		else
		{
			Game.isConnected = false;
			Log("ConnectToServer():bluetooth is disabled");
			_desiredMode = BluetoothMultiplayerMode.CLIENT;
			BluetoothMultiplayerAndroid.RequestBluetoothEnable();
		}
	}
	public void CloseLoadingPanel()
	{
        mLoadingPanel.SetActive(false);
		createLabel.text = string.Empty;
	}

	/// <summary>
	/// Server side: removes the departed player's buffered RPCs and network-instantiated objects,
	/// shows a notice that CloseLoadingPanel hides after three seconds, and resets the connection
	/// state.
	/// </summary>
	void OnPlayerDisconnected(NetworkPlayer nplayer)
    {
	    Log("OnPlayerDisconnected(NetworkPlayer nplayer):Player disconnected: " + nplayer.GetHashCode());
	    Network.RemoveRPCs(nplayer);
	    Network.DestroyPlayerObjects(nplayer);
        SelectionModeUI.SetActive(false);
        mLoadingPanel.SetActive(true);
		createLabel.text = "Player Disconnected";
        Invoke("CloseLoadingPanel", 3);
        Game.isConnected = false;
		Game.Manager.Disconnect();
    }
	
	void OnDisconnectedFromServer() 
    {
			Log("OnDisconnectedFromServer()Disconnected from server");
		    BluetoothMultiplayerAndroid.Disconnect();
			
			//destroy bluetooth controller
			BluetoothController[] bc  = FindObjectsOfType(typeof(BluetoothController)) as BluetoothController[];
			if(bc != null)
			{
				foreach(BluetoothController bctrl in bc)
				{
					Destroy(bctrl.gameObject);
				}
			}
			
			SelectionModeUI.SetActive(false);
			mLoadingPanel.SetActive(true);
			createLabel.text = "Player Disconnected";
			Invoke("CloseLoadingPanel", 3);
			Game.isConnected = false;
			Game.Manager.Disconnect();
	}
	
	void OnFailedToConnect(NetworkConnectionError error)
    {
	    Log("OnFailedToConnect():Can't connect to the networking server");
	    BluetoothMultiplayerAndroid.Disconnect();
        SelectionModeUI.SetActive(false);
        Game.isConnected = false;
    	Game.Manager.Disconnect();
    }

	void OnConnectedToServer()
	{
		// Network.Instantiate creates the controller on both peers. This copy is owned locally, so
		// its Awake sends OnReady as the client.
		var rGO = (GameObject)Network.Instantiate(remotePlayer, Vector3.zero, Quaternion.identity, 0);
		rGO.transform.parent = gameObject.transform;
		player = rGO.GetComponent<BluetoothController>();
		Log("OnConnectedToServer():Connected to server");
	}
	
	void OnServerInitialized()
    {
		if(Network.isServer)
		{
			// The server's own controller, which marks this device P1 in its Awake.
			var rGO = (GameObject)Network.Instantiate(remotePlayer, Vector3.zero, Quaternion.identity, 0);
			rGO.transform.parent = gameObject.transform;
			player = rGO.GetComponent<BluetoothController>();
		}
		
		mLoadingPanel.SetActive(true);
	    Log("OnServerInitialized():OnServerInitialized");
		createLabel.text = "Server initialized..";
		Log("OnServerInitialized():Server initialized..");
		
		BluetoothMultiplayerAndroid.RequestDiscoverable(300);
	}
	
	//bluetooth callbacks
	//servers
	void onBluetoothListeningStarted()
	{
		mLoadingPanel.SetActive(true);
		Log("onBluetoothListeningStarted():onBluetoothListeningStarted()onBluetoothListeningStarted()");
		createLabel.text = "waiting for connection..";
		Log("onBluetoothListeningStarted():waiting for connection..");
		
		// Unity's server starts only once Bluetooth is listening. It allows up to four connections
		// on Port and uses no NAT punch-through.
		Network.InitializeServer(4, Port, false);
	}
	
	void onBluetoothListeningCanceled()
	{	
		Log("onBluetoothListeningCanceled()");
		BluetoothMultiplayerAndroid.Disconnect();
	}
	
	//client
	void onBluetoothDevicePicked(BluetoothDevice device)
	{
		Log("onBluetoothDevicePicked(): " + device.name + " [" + device.address + "]");
		
		BluetoothMultiplayerAndroid.Connect(device.address, (ushort)Port);
	}
	
	//generic bluetooth callbacks
	void onBluetoothClientDisconnected(BluetoothDevice device)
	{
		Log("onBluetoothClientDisconnected(): " + device.name + " [" + device.address + "]");
	}
	
	void onBluetoothClientConnected(BluetoothDevice device)
	{
		Log("onBluetoothClientConnected(): " + device.name + " [" + device.address + "]");
		createLabel.text = "Connected to :" + device.name + " [" + device.address + "]";
		
	}
	
	void onBluetoothDisconnectedFromServer(BluetoothDevice device)
	{
		Log("onBluetoothDisconnectedFromServer(): " + device.name + " [" + device.address + "]");
		Network.Disconnect();
	}
	
	void onBluetoothConnectToServerFailed(BluetoothDevice device)
	{
		Log("onBluetoothConnectToServerFailed(): " + device.name + " [" + device.address + "]");
		mLoadingPanel.SetActive(true);
		createLabel.text = "Failed to connect to: :" + device.name + " [" + device.address + "]";
		Invoke("CloseLoadingPanel", 3);
	}
	
	void onBluetoothConnectedToServer(BluetoothDevice device)
	{
		Log("onBluetoothConnectedToServer(): " + device.name + " [" + device.address + "]");

		//connect to local server
		Network.Connect(LocalIp, Port);
	}
	
	void onBluetoothAdapterDisabled()
	{
		Log("onBluetoothAdapterDisabled()");
	}
	
	void onBluetoothAdapterEnableFailed()
	{
		Log("onBluetoothAdapterEnableFailed()");
	}
	
	void onBluetoothAdapterEnabled()
	{
		Debug.Log("onBluetoothAdapterEnabled()");
		// Continues the role chosen in CreateServer or ConnectToServer before the enable request.
		// NONE starts nothing, and the mode is cleared either way.
		switch(_desiredMode)
		{
		case BluetoothMultiplayerMode.LISTENER:
			Network.Disconnect();
			BluetoothMultiplayerAndroid.InitializeServer((ushort)Port);
			break;
		case BluetoothMultiplayerMode.CLIENT:
			Network.Disconnect();
			Debug.Log("BluetoothMultiplayerAndroid.ShowDeviceList()");
			BluetoothMultiplayerAndroid.ShowDeviceList();
			break;
		}
		_desiredMode = BluetoothMultiplayerMode.NONE;
	}

    /// <summary>
    /// These battle relays dereference player without a check, so they need an established
    /// connection.
    /// </summary>
    public void OnEnemyReady()
    {
        player.OnEnemyReady();
    }

    public void OnEnemySpecial()
    {
        player.OnEnemySpecial();
    }

    public void OnEnemyNormalAttack()
    {
        player.OnEnemyNormalAttack();
    }

    public void OnEnemyFastAttack()
    {
        player.OnEnemyFastAttack();
    }

    public void OnEnemyChargeAttack()
    {
        player.OnEnemyChargeAttack();
    }

    public void OnEnemyBlock()
    {
        player.OnEnemyBlock();
    }

    public void OnEnemyTaunt()
    {
        player.OnEnemyTaunt();
    }

    public void OnEnemyCounter()
    {
        player.OnEnemyCounter();
    }

    public void OnEnemyNormalBreak()
    {
        player.OnEnemyNormalBreak();
    }

    public void OnEnemyDamageBreak()
    {
        player.OnEnemyDamageBreak();
    }

    public void OnEnemyHealthBreak()
    {
        player.OnEnemyHealthBreak();
    }
}
