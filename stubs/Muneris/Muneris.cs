// Stand-in for the Muneris SDK entry point (ads, store and analytics): keeps the registered callbacks.
// No SDK backend exists here; it is always ready.
using System.Collections.Generic;

namespace Muneris
{
	public interface IMunerisCallback
	{
	}

	public class MunerisException : System.Exception
	{
		public MunerisException (string message) : base(message) { }
	}

	public class Muneris
	{
		static readonly Muneris mInstance = new Muneris();
		static readonly List<object> mCallbacks = new List<object>();

		public static Muneris Instance { get { return mInstance; } }

		public bool IsReady { get { return true; } }

		public static void AddCallback (object callback)
		{
			if (callback != null && !mCallbacks.Contains(callback)) mCallbacks.Add(callback);
		}

		/// <summary>
		/// The registered callbacks of type T, leaving out (and forgetting) destroyed Unity objects.
		/// </summary>
		internal static List<T> Callbacks<T> () where T : class
		{
			mCallbacks.RemoveAll(cb => cb is UnityEngine.Object && (UnityEngine.Object)cb == null);
			List<T> found = new List<T>();
			foreach (object cb in mCallbacks)
			{
				T t = cb as T;
				if (t != null) found.Add(t);
			}
			return found;
		}
	}
}

// The game only imports this namespace; a namespace without a type would not exist.
namespace Muneris.MetaData
{
	internal static class Namespace
	{
	}
}
