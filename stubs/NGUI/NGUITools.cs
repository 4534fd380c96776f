// Stand-in for NGUI 2.x NGUITools: message broadcast to every active object, and parent lookup.
using UnityEngine;

public static class NGUITools
{
	public static void Broadcast (string funcName)
	{
		foreach (Object obj in Object.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject go = obj as GameObject;
			if (go != null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void Broadcast (string funcName, object param)
	{
		foreach (Object obj in Object.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject go = obj as GameObject;
			if (go != null) go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The component T on go or on the nearest of its parents, or null.
	/// </summary>
	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
