// Stand-in for NGUI 2.x UIFont: a bitmap font; only its object and name are used.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
