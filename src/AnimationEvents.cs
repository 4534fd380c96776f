/*
 * Sends the method named by customFunction, passing this GameObject, to eventReceiver when
 * assigned.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
	public GameObject eventReceiver;
	public string customFunction;
	
	public void SendCallback()
	{
		if(eventReceiver) eventReceiver.SendMessage(customFunction, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
