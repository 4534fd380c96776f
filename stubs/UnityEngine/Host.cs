// Not Unity API: the host side of the engine stand-in. The example and the tests run frames, press keys,
// tap objects and set device settings through it.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PrefsFile;
		public static float FrameTime = 1f / 30f;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static string DeviceModel = "PC";
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int ScreenWidth = 960, ScreenHeight = 640;
		public static Action<string> Log;
		public static bool QuitRequested;
		public static string OpenedURL;

		public static event Action<int> LevelLoaded;
		internal static event Action FrameStart;

		// A fresh world: every object gone at once (no messages), clocks, input, level, network session,
		// LevelLoaded subscribers, caches and prefs memory reset.
		public static void Reset()
		{
			Engine.Reset();
			Network.Reset();
			LevelLoaded = null;
			Resources.Reset();
			PlayerPrefs.Reload();
			QuitRequested = false;
			OpenedURL = null;
		}

		public static void Frame() { Engine.Frame(); }

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Engine.Frame();
		}

		// Frames until Time.time advanced by s (real frame time when the game is paused with timeScale 0).
		public static void RunSeconds(float s)
		{
			double run = 0;
			while (run < s - 1e-6)
			{
				Engine.Frame();
				run += Engine.timeScale > 0f ? Engine.deltaTime : FrameTime;
			}
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			double start = Engine.realtime;
			while (!done())
			{
				if (Engine.realtime - start >= maxSeconds) return false;
				Engine.Frame();
			}
			return true;
		}

		public static void PressKey(KeyCode k) { Engine.keysNext.Add(k); }

		// What NGUI's UICamera does on a tap.
		public static void Tap(GameObject go)
		{
			// The touch ray finds an object only through an enabled collider.
			Collider col = go.GetComponent<Collider>();
			if (col != null && !col.enabled) return;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		// What the engine does when the application quits.
		public static void Quit()
		{
			Engine.MessageAll("OnApplicationQuit", null, false);
			// Then the player unloads the scene (OnDisable, OnDestroy) and writes the prefs last.
			foreach (GameObject go in Engine.scene.ToArray())
				if (Object.Alive(go) && go.transform.parentRef == null) Engine.DestroyNow(go);
			PlayerPrefs.Save();
		}

		internal static void RaiseFrameStart()
		{
			if (FrameStart != null) FrameStart();
		}

		internal static void RaiseLevelLoaded(int level)
		{
			if (LevelLoaded != null) LevelLoaded(level);
		}
	}
}
