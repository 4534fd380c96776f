// Stand-in for the Android Bluetooth multiplayer plugin's event hub: the events the plugin raises.
using System;

public class BluetoothMultiplayerAndroidManager
{
	public static event Action onBluetoothListeningStartedEvent;
	public static event Action onBluetoothListeningCanceledEvent;
	public static event Action onBluetoothAdapterEnabledEvent;
	public static event Action onBluetoothAdapterEnableFailedEvent;
	public static event Action onBluetoothAdapterDisabledEvent;
	public static event Action<BluetoothDevice> onBluetoothConnectedToServerEvent;
	public static event Action<BluetoothDevice> onBluetoothConnectToServerFailedEvent;
	public static event Action<BluetoothDevice> onBluetoothDisconnectedFromServerEvent;
	public static event Action<BluetoothDevice> onBluetoothClientConnectedEvent;
	public static event Action<BluetoothDevice> onBluetoothClientDisconnectedEvent;
	public static event Action<BluetoothDevice> onBluetoothDevicePickedEvent;

	internal static void ListeningStarted () { Raise(ref onBluetoothListeningStartedEvent); }
	internal static void ListeningCanceled () { Raise(ref onBluetoothListeningCanceledEvent); }
	internal static void ConnectedToServer (BluetoothDevice device) { Raise(ref onBluetoothConnectedToServerEvent, device); }
	internal static void DisconnectedFromServer (BluetoothDevice device) { Raise(ref onBluetoothDisconnectedFromServerEvent, device); }
	internal static void DevicePicked (BluetoothDevice device) { Raise(ref onBluetoothDevicePickedEvent, device); }

	/// <summary>
	/// Handlers are never removed by their owners, so those of destroyed objects are dropped here.
	/// </summary>
	static bool Gone (Delegate d)
	{
		return d.Target is UnityEngine.Object && (UnityEngine.Object)d.Target == null;
	}

	static void Raise (ref Action handlers)
	{
		if (handlers == null) return;
		foreach (Action d in handlers.GetInvocationList())
		{
			if (Gone(d)) handlers -= d;
			else d();
		}
	}

	static void Raise (ref Action<BluetoothDevice> handlers, BluetoothDevice device)
	{
		if (handlers == null) return;
		foreach (Action<BluetoothDevice> d in handlers.GetInvocationList())
		{
			if (Gone(d)) handlers -= d;
			else d(device);
		}
	}
}
