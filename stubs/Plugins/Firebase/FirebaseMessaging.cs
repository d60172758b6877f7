// Stands in for the Firebase Unity SDK's Cloud Messaging (Firebase.Messaging): there is no push service here, so no
// token and no message ever arrives; the events only keep their handlers.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; internal set; }
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; internal set; }
	}

	public sealed class FirebaseMessage
	{
		public string From { get; internal set; } = string.Empty;
		public IDictionary<string, string> Data { get; internal set; } = new Dictionary<string, string>();
		public FirebaseNotification Notification { get; internal set; }
	}

	public sealed class FirebaseNotification
	{
	}
}
