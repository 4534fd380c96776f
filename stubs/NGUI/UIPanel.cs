// Stand-in for NGUI 2.x UIPanel: the widget container; only its object is used.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
