// Stand-in for the Android Bluetooth multiplayer plugin: a device whose adapter is on and whose only
// peer is this machine. The game's Unity networking then runs over loopback. Events are raised at once.
using UnityEngine;

public static class BluetoothMultiplayerAndroid
{
	static readonly BluetoothDevice mPeer = new BluetoothDevice("Peer", "127.0.0.1");
	static BluetoothMultiplayerMode mMode = BluetoothMultiplayerMode.NONE;
	static string mUuid;
	static bool mVerbose;

	public static bool Init (string uuid)
	{
		mUuid = uuid;
		return true;
	}

	public static void SetVerboseLog (bool verbose)
	{
		mVerbose = verbose;
	}

	public static bool IsBluetoothEnabled ()
	{
		return true;
	}

	public static bool RequestBluetoothEnable ()
	{
		return true;
	}

	public static bool RequestDiscoverable (int seconds)
	{
		return true;
	}

	public static bool InitializeServer (ushort port)
	{
		Trace("listening on port " + port);
		mMode = BluetoothMultiplayerMode.LISTENER;
		BluetoothMultiplayerAndroidManager.ListeningStarted();
		return true;
	}

	public static bool ShowDeviceList ()
	{
		Trace("picked " + mPeer.name + " [" + mPeer.address + "]");
		BluetoothMultiplayerAndroidManager.DevicePicked(mPeer);
		return true;
	}

	public static bool Connect (string address, ushort port)
	{
		Trace("connected to " + address + ":" + port);
		mMode = BluetoothMultiplayerMode.CLIENT;
		BluetoothMultiplayerAndroidManager.ConnectedToServer(mPeer);
		return true;
	}

	/// <summary>
	/// Ends what is running: a host stops listening, a client leaves the server.
	/// </summary>
	public static bool Disconnect ()
	{
		BluetoothMultiplayerMode mode = mMode;
		mMode = BluetoothMultiplayerMode.NONE;

		if (mode == BluetoothMultiplayerMode.LISTENER)
		{
			Trace("listening canceled");
			BluetoothMultiplayerAndroidManager.ListeningCanceled();
		}
		else if (mode == BluetoothMultiplayerMode.CLIENT)
		{
			Trace("disconnected from " + mPeer.address);
			BluetoothMultiplayerAndroidManager.DisconnectedFromServer(mPeer);
		}
		return true;
	}

	static void Trace (string text)
	{
		if (mVerbose) Debug.Log("Bluetooth (" + mUuid + "): " + text);
	}
}
