// Stand-in for the Android Bluetooth multiplayer plugin's mode: not connected, hosting, or joined.
public enum BluetoothMultiplayerMode
{
	NONE,
	LISTENER,
	CLIENT,
}
