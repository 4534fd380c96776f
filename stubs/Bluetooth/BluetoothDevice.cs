// Stand-in for the Android Bluetooth multiplayer plugin's BluetoothDevice: a remote device's name and address.
public class BluetoothDevice
{
	public string name;
	public string address;

	public BluetoothDevice (string name, string address)
	{
		this.name = name;
		this.address = address;
	}
}
