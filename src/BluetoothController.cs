/*
 * Carries multiplayer messages between two peers over Unity's legacy networking. Each sender calls
 * networkView.RPC with RPCMode.Others, and the matching [RPC] method on the other device passes
 * the call to controllers reached through BluetoothPlayer.Manager or to BattleController.Manager.
 * BluetoothPlayer network-instantiates one copy per side when networking starts. Awake uses
 * networkView.isMine and the peer type to set Game.PlayerSide and to parent the copy owned by the
 * other peer.
 */
using UnityEngine;

public class BluetoothController: MonoBehaviour
{
	ArcadeController acontroller;
	MultiplayerController mcontroller;

    void Awake()
    {
        // Passing the component keeps its whole GameObject, so the RPC endpoint and its network
        // view survive scene changes.
        DontDestroyOnLoad(this);
        
		if(acontroller == null)
    	{
			acontroller  = (ArcadeController)FindObjectOfType(typeof(ArcadeController));
    	}
		
		if(mcontroller == null)
		{
			mcontroller = (MultiplayerController)FindObjectOfType(typeof(MultiplayerController));
		}
		
		if(Network.isClient)
        {
			if(networkView.isMine)
			{
				// Starts the handshake: the server's OnReady sets Ready, whose server branch calls
				// ServerIsReady. That sends OnReady back here, so the client's Ready setter also
				// runs.
				networkView.RPC("OnReady", RPCMode.Others);	
				BluetoothPlayer.Log("BluetoothController.Awake()instantiated client");
	            Game.PlayerSide = PlayerSides.P2;	
                BluetoothPlayer.Log(Game.PlayerSide.ToString());
			}
        }
		
		// Copies owned by the other peer go under BluetoothPlayer.Manager, as the local copy does
		// in BluetoothPlayer's connect handlers.
		if(Network.isClient && !networkView.isMine)
		{
			BluetoothPlayer.Log("BluetoothController.Awake()server is parented");
			transform.parent = BluetoothPlayer.Manager.transform;
		}
		
		if(Network.isServer && !networkView.isMine)
		{
			//instantiated server client
			transform.parent = BluetoothPlayer.Manager.transform;
			BluetoothPlayer.Log("BluetoothController.Awake()client is parented");
		}
		
		// The server's own copy only marks this device P1 and sends nothing, because the handshake
		// starts from the client's OnReady.
		if(Network.isServer && networkView.isMine)
        {
            Game.PlayerSide = PlayerSides.P1;
            BluetoothPlayer.Log(Game.PlayerSide.ToString());
			BluetoothPlayer.Log("BluetoothController.Awake()instantiated server");
        }
    }
	
	/// <summary>
	/// Called from the server branch of BluetoothPlayer.Ready to answer the client's OnReady.
	/// </summary>
	public void ServerIsReady()
	{
		//when server is ready, invoke RPC on every non-server peers
		networkView.RPC("OnReady" , RPCMode.Others);
	}

    /// <summary>
    /// The string and int overloads use different RPC names, OnEnemySelection and OnEnemySelect, so
    /// each handler receives its own argument type.
    /// </summary>
    public void PlayerSelect(string sVal)
    {
        BluetoothPlayer.Log("PlayerSelect");
        networkView.RPC("OnEnemySelection", RPCMode.Others, sVal);
    }
    [RPC]
    void OnEnemySelection(string sVal)
    {
        BluetoothPlayer.Manager.charSel.OnEnemySelect(sVal);
        BluetoothPlayer.Log("OnEnemySelect: " + sVal);
    }

    public void PlayerSelect(int iVal)
    {
        BluetoothPlayer.Log("PlayerSelect");
        networkView.RPC("OnEnemySelect", RPCMode.Others, iVal);
    }

    [RPC]
    void OnEnemySelect(int iVal)
    {
        BluetoothPlayer.Log("OnEnemySelect: " + iVal);
        BluetoothPlayer.Manager.charSel.OnEnemySelect(iVal);
    }
    
	/// <summary>
	/// Assigning Ready runs BluetoothPlayer's setter, which performs this side's handshake step and
	/// stores the value in Game.isConnected.
	/// </summary>
	[RPC]
	void OnReady()
	{
        BluetoothPlayer.Manager.Ready = true;
        BluetoothPlayer.Log("OnReady");
	}

    public void OnGO()
    {
        networkView.RPC("RPCOnGO", RPCMode.Others);
    }

    [RPC]
    void RPCOnGO()
    {
        BluetoothPlayer.Log("RPCOnGO");
        // RPCOnGO goes to the arcade controller. RPCRemoteGo below goes to the stage selector
        // instead.
        BluetoothPlayer.Manager.acontroller.RemoteGo();
    }

    public void PingPong()
    {
        networkView.RPC("RPCPingPong", RPCMode.Others);
    }

    [RPC]
    public void RPCPingPong()
    {
        BluetoothPlayer.Log("RPCPingPong");
        BluetoothPlayer.Manager.charSel.PingPong();
    }

    public void RemoteBack()
    {
        networkView.RPC("RPCRemoteBack", RPCMode.Others);
    }
    [RPC]
    public void RPCRemoteBack()
    {
        BluetoothPlayer.Log("RPCRemoteBack");
        BluetoothPlayer.Manager.mcontroller.RemoteBack();
    }

    public void RemoteCharacterGo()
    {
        networkView.RPC("RPCRemoteCharacterGo", RPCMode.Others);
    }
    [RPC]
    public void RPCRemoteCharacterGo()
    {
        BluetoothPlayer.Log("RPCRemoteCharacterGo");
        BluetoothPlayer.Manager.mcontroller.RemoteCharacterGo();
    }

    public void RemoteReady()
    {
        networkView.RPC("RPCRemoteReady", RPCMode.Others);
    }
	
    [RPC]
    public void RPCRemoteReady()
    {
        // A Unity object destroyed with its scene compares equal to null, so a reference cached in
        // Awake is looked up again here. With no MultiplayerController present, the call is
        // skipped.
        if (mcontroller == null)
        {
            mcontroller = (MultiplayerController)FindObjectOfType(typeof(MultiplayerController));
        }

        if (mcontroller != null)
        {
            mcontroller.RemoteReady();
        }

        BluetoothPlayer.Log("RPCRemoteReady");
    }

    public void RemoteStageBack()
    {
        networkView.RPC("RPCRemoteStageBack", RPCMode.Others);
    }
    [RPC]
    public void RPCRemoteStageBack()
    {
        BluetoothPlayer.Log("RPCRemoteStageBack");
        BluetoothPlayer.Manager.mcontroller.RemoteStageBack();
    }

    public void RemoteSelect(string sVal)
    {
        networkView.RPC("RPCRemoteSelect", RPCMode.Others, sVal);
    }
    [RPC]
    public void RPCRemoteSelect(string sVal)
    {
        BluetoothPlayer.Log("RPCRemoteSelect");
        BluetoothPlayer.Manager.scontrol.RemoteSelect(sVal);
    }

    public void RemoteGo()
    {
        networkView.RPC("RPCRemoteGo", RPCMode.Others);
    }
    [RPC]
    public void RPCRemoteGo()
    {
        BluetoothPlayer.Log("RPCRemoteGo");
        BluetoothPlayer.Manager.scontrol.RemoteGo();
    }

    public void CharRemoteReady()
    {
        networkView.RPC("RPCCharRemoteReady", RPCMode.Others);
    }
    [RPC]
    public void RPCCharRemoteReady()
    {
        // Both peers' Ready setters send CharRemoteReady, so each side's character select learns
        // the other side is ready.
        BluetoothPlayer.Manager.charSel.isRemoteReady = true;
    }

    public void OnEnemyReady()
    {
        networkView.RPC("RPCOnEnemyReady", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyReady()
    {
		BluetoothPlayer.Log("enemy is ready");
        // The battle RPCs from here on carry no arguments. Each one names a single action, and the
        // receiving peer replays it on BattleController.Manager as the enemy's move.
        BattleController.Manager.OnEnemyReady();
    }

    public void OnEnemySpecial()
    {
        networkView.RPC("RPCOnEnemySpecial", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemySpecial()
    {
        BattleController.Manager.OnEnemySpecial();
    }

    public void OnEnemyNormalAttack()
    {
        networkView.RPC("RPCOnEnemyNormalAttack", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyNormalAttack()
    {
        BattleController.Manager.OnEnemyNormalAttack();
    }

    public void OnEnemyFastAttack()
    {
        networkView.RPC("RPCOnEnemyFastAttack", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyFastAttack()
    {
        BattleController.Manager.OnEnemyFastAttack();
    }

    public void OnEnemyChargeAttack()
    {
        networkView.RPC("RPCOnEnemyChargeAttack", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyChargeAttack()
    {
        BattleController.Manager.OnEnemyChargeAttack();
    }

    public void OnEnemyBlock()
    {
        networkView.RPC("RPCOnEnemyBlock", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyBlock()
    {
        BattleController.Manager.OnEnemyBlock();
    }

    public void OnEnemyTaunt()
    {
        networkView.RPC("RPCOnEnemyTaunt", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyTaunt()
    {
        BattleController.Manager.OnEnemyTaunt();
    }

    public void OnEnemyCounter()
    {
        networkView.RPC("RPCOnEnemyCounter", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyCounter()
    {
        BattleController.Manager.OnEnemyCounter();
    }

    public void OnEnemyNormalBreak()
    {
        networkView.RPC("RPCOnEnemyNormalBreak", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyNormalBreak()
    {
        BattleController.Manager.OnEnemyNormalBreak();
    }

    public void OnEnemyDamageBreak()
    {
        networkView.RPC("RPCOnEnemyDamageBreak", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyDamageBreak()
    {
        BattleController.Manager.OnEnemyDamageBreak();
    }

    public void OnEnemyHealthBreak()
    {
        networkView.RPC("RPCOnEnemyHealthBreak", RPCMode.Others);
    }
    [RPC]
    public void RPCOnEnemyHealthBreak()
    {
        BattleController.Manager.OnEnemyHealthBreak();
    }
}
