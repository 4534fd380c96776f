/*
 * Relays NGUI input events to configured targets through SendMessage. Each handler goes on only
 * when the event matches trigger. Send then skips while dragging or disabled, and it accepts at
 * most one send per ButtonFrequency seconds, a countdown that Update drains. Each TargetObject
 * entry receives its functionName with its int param, and also on every descendant if that is set.
 */
using UnityEngine;

/// <summary>
/// Button script that sends a message to its targets instead of activating a tween.
/// </summary>

[AddComponentMenu("NGUI/NorviVia/Interaction/Button Event")]
public class UIButtonEvent : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public TargetObject[] targets;
	public bool dragging;
	public Trigger trigger = Trigger.OnPress;
	public float ButtonFrequency = 0.25f;
	private float ButtonFrequencyTimer;

	void Update ()
	{
		if(ButtonFrequencyTimer > 0){
			// Counts down in seconds and clamps at 0, so with the default 0.25 the next send
			// passes about 0.25 s after the last one.
			ButtonFrequencyTimer = Mathf.Clamp(ButtonFrequencyTimer - 1 * Time.deltaTime, 0, ButtonFrequency);
		}
	}

	void OnClick () { if (trigger == Trigger.OnClick) Send(); }

	void OnHover (bool isOver)
	{
		if ((isOver && trigger == Trigger.OnMouseOver) ||
			(!isOver && trigger == Trigger.OnMouseOut))
		{
			Send();
		}
	}

	void OnPress (bool isPressed)
	{
		if ((isPressed && trigger == Trigger.OnPress) ||
			(!isPressed && trigger == Trigger.OnRelease))
		{
			Send();
		}
	}

	void Send()
	{
		if (dragging == true) return;
		if (enabled && gameObject.active){
			if(ButtonFrequencyTimer == 0){
				ButtonFrequencyTimer = ButtonFrequency;

				for(int i = 0; i < targets.Length; i++){
					if (targets[i].target != null && !string.IsNullOrEmpty(targets[i].functionName)){
						if(targets[i].includeChildren){
							// The result includes the target's own Transform, so the target itself
							// also receives the message.
							var objs = targets[i].target.GetComponentsInChildren<Transform>();

							foreach(Transform obj in objs){
								obj.gameObject.SendMessage(targets[i].functionName, targets[i].param, SendMessageOptions.DontRequireReceiver);
							}
						}else{
							targets[i].target.SendMessage(targets[i].functionName, targets[i].param, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
		}
	}
}
[System.Serializable]
public class TargetObject{
	public GameObject target;
	public bool includeChildren;
	public string functionName;
	public int param;
}
