// Stand-in for the Muneris app-event (analytics) API: reported events are only logged.
using System.Collections;
using UnityEngine;

namespace Muneris.AppEvent
{
	public interface IAppEventCallback
	{
		void OnEvent (string eventName, Hashtable args);
	}

	public static class AppEvents
	{
		public static void Report (string eventName)
		{
			Debug.Log("AppEvent: " + eventName);
		}
	}
}
