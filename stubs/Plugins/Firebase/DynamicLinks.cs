// Stands in for the Firebase Unity SDK's Dynamic Links (Firebase.DynamicLinks): the game is never opened from a link
// here, so DynamicLinkReceived is never raised.
using System;

namespace Firebase.DynamicLinks
{
	public static class DynamicLinks
	{
		public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;
	}

	public sealed class ReceivedDynamicLinkEventArgs : EventArgs
	{
		public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
	}

	public sealed class ReceivedDynamicLink
	{
		public Uri Url { get; internal set; }
	}
}
