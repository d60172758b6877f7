// Stands in for the Firebase Unity SDK's Authentication (Firebase.Auth). There is no server: anonymous sign-in makes
// a local user with a new id; a credential (Facebook token) cannot be checked, so signing in with one fails.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
	public sealed class FirebaseAuth
	{
		private static readonly FirebaseAuth s_defaultInstance = new FirebaseAuth();

		public static FirebaseAuth DefaultInstance
		{
			get { return s_defaultInstance; }
		}

		public FirebaseUser CurrentUser { get; private set; }

		public Task<FirebaseUser> SignInAnonymouslyAsync()
		{
			CurrentUser = new FirebaseUser(Guid.NewGuid().ToString("N"));
			return Task.FromResult(CurrentUser);
		}

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			return Task.FromException<FirebaseUser>(new FirebaseException("The " + credential.Provider + " credential cannot be verified: no sign-in service."));
		}
	}

	public sealed class FirebaseUser
	{
		internal FirebaseUser(string userId)
		{
			UserId = userId;
		}

		public string UserId { get; }
	}

	public sealed class Credential
	{
		internal Credential(string provider, string token)
		{
			Provider = provider;
			Token = token;
		}

		internal string Provider { get; }
		internal string Token { get; }
	}

	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken)
		{
			if (string.IsNullOrEmpty(accessToken))
				throw new ArgumentException("No Facebook access token.", nameof(accessToken));
			return new Credential("facebook.com", accessToken);
		}
	}
}

namespace Firebase
{
	public sealed class FirebaseException : Exception
	{
		internal FirebaseException(string message) : base(message)
		{
		}
	}
}
