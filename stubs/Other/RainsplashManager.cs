// Stand-in for the rain effect's RainsplashManager: the splash area's size and its (blank) splash mesh.
using UnityEngine;

public class RainsplashManager : MonoBehaviour
{
	public float areaSize = 15f;
	public float areaHeight = 10f;

	public Mesh GetPreGennedMesh ()
	{
		return new Mesh();
	}
}
