// Stand-in for the Android Bluetooth multiplayer plugin's event hub: the events the plugin raises.
using System;

public class BluetoothMultiplayerAndroidManager
{
	public static event Action onBluetoothListeningStartedEvent;
	public static event Action onBluetoothListeningCanceledEvent;
	/// <summary>
	/// Nothing here raises the adapter, connect-failure or client events, so their handlers never
	/// run in this stub; the Android plugin raises them on those Bluetooth changes.
	/// </summary>
	public static event Action onBluetoothAdapterEnabledEvent;
	public static event Action onBluetoothAdapterEnableFailedEvent;
	public static event Action onBluetoothAdapterDisabledEvent;
	public static event Action<BluetoothDevice> onBluetoothConnectedToServerEvent;
	public static event Action<BluetoothDevice> onBluetoothConnectToServerFailedEvent;
	public static event Action<BluetoothDevice> onBluetoothDisconnectedFromServerEvent;
	public static event Action<BluetoothDevice> onBluetoothClientConnectedEvent;
	public static event Action<BluetoothDevice> onBluetoothClientDisconnectedEvent;
	public static event Action<BluetoothDevice> onBluetoothDevicePickedEvent;

	internal static void ListeningStarted () { if (onBluetoothListeningStartedEvent != null) onBluetoothListeningStartedEvent(); }
	internal static void ListeningCanceled () { if (onBluetoothListeningCanceledEvent != null) onBluetoothListeningCanceledEvent(); }
	internal static void ConnectedToServer (BluetoothDevice device) { if (onBluetoothConnectedToServerEvent != null) onBluetoothConnectedToServerEvent(device); }
	internal static void DisconnectedFromServer (BluetoothDevice device) { if (onBluetoothDisconnectedFromServerEvent != null) onBluetoothDisconnectedFromServerEvent(device); }
	internal static void DevicePicked (BluetoothDevice device) { if (onBluetoothDevicePickedEvent != null) onBluetoothDevicePickedEvent(device); }
}
