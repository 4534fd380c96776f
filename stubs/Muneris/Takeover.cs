// Stand-in for the Muneris takeover (full-screen ad / offerwall) API: no ad network, so none is offered.
namespace Muneris.Takeover
{
	public class TakeoverEvent
	{
		public string Event { get; set; }
	}

	public interface ITakeoverCallback
	{
		void OnTakeoverRequestStart (TakeoverEvent takeoverEvent);
		void OnTakeoverLoaded (TakeoverEvent takeoverEvent);
		void OnTakeoverDismiss (TakeoverEvent takeoverEvent);
		void OnTakeoverFail (TakeoverEvent takeoverEvent, MunerisException munerisException);
		void OnTakeoveRequestEnd (TakeoverEvent takeoverEvent);
	}

	public static class Takeovers
	{
		public static bool ShowBuiltinUI;

		public static bool HasTakeover (string eventName)
		{
			return false;
		}
	}
}
