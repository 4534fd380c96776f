// Stand-in for the Muneris app message: a message delivered by the SDK and where it came from.
namespace Muneris.AppMessage
{
	public class Message
	{
		public string Source { get; set; }
	}
}
