/*
 * Turns a horizontal drag on this object into a page change on a UIPagedPanel. OnDrag records the
 * drag direction and marks that a drag happened. On the following release, OnPress calls PageNext
 * for a leftward drag or PagePrev for a rightward one. It also toggles the dragging flag of a
 * UIButtonEvent on the same object, if there is one.
 */
using UnityEngine;

[AddComponentMenu("NGUI/NorviVia/Drag Page Contents")]
[ExecuteInEditMode]
public class UIDragPage : MonoBehaviour
{
	/// <summary>
	/// UIPanel that this DragPage will affect
	/// </summary>	
	public UIPagedPanel draggablePanel;
	public string pageName;
	private Vector3 DragDirection = new Vector3(0,0);
	private bool dragged = false;
	
	[HideInInspector][SerializeField] public UIPanel panel; // Obsolete value
		
	UIButtonEvent button;
	
	void Awake()
	{
		button = GetComponent<UIButtonEvent>();
		// Moves the obsolete panel setting over: takes or adds its UIPagedPanel, then clears panel
		// so this runs only once.
		if (panel != null)
		{
			if (draggablePanel == null)
			{
				draggablePanel = panel.GetComponent<UIPagedPanel>();
				if (draggablePanel == null) draggablePanel = panel.gameObject.AddComponent<UIPagedPanel>();
			}
			panel = null;
		}
	}
	
	void Start () 
	{
		// Falls back to the nearest UIPagedPanel among the parents.
		if (draggablePanel == null)
			draggablePanel = NGUITools.FindInParents<UIPagedPanel>(gameObject);
	}
	
	void OnDrag (Vector2 delta)
	{
		if (enabled && gameObject.active && draggablePanel != null)
		{
			DragDirection = delta.normalized;
			dragged = true;
			if(button)
				button.dragging = false;
		}
	}
	
	void OnPress(bool isPressed)
	{
		if (!isPressed && draggablePanel != null && dragged)		
		{
			// Only the sign of x matters; a purely vertical drag (x == 0) turns no page.
			if(DragDirection.x < 0)
			{
				draggablePanel.PageNext();
			}
			if(DragDirection.x > 0)
			{
				draggablePanel.PagePrev();
			}
			dragged = false;
			if(button)
				button.dragging = true;
		}
		else
		{
			if(button)
				button.dragging = false;
	
		}
	}
}
