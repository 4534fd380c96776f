// Stand-in for NGUI 2.x UIDragObject: the transform that dragging this object would move.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;
}
