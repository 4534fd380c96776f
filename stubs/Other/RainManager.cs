// Stand-in for the rain effect's RainManager: only its presence in the scene is tested.
using UnityEngine;

public class RainManager : MonoBehaviour
{
}
