// Stand-in for the MobileBloom camera image effect: nothing is rendered, so there are no shaders to find.
using UnityEngine;

public class MobileBloom : MonoBehaviour
{
	public void FindShaders ()
	{
	}
}
