/*
 * Bridges the Firebase and Facebook providers for sign-in, sharing and referral handling, and
 * relays their callbacks as game events. The constructor subscribes to the Firebase provider's
 * token and dynamic-link Actions, so each instance registers its handlers once, before Init runs.
 * Share chains GetFacebookBasedAuthUserId, the Firebase provider's share-link request and the
 * Facebook share call. A received token is written to the shared ClientCache before a
 * FirebaseAuthTokenReceivedEvent is published.
 */
using System;
using System.Threading.Tasks;
using ClientNetworkLayer.Logic;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Firebase.Auth;

namespace BririTor
{
    [CoreRegister]
    public class BririTorProvider
    {
        private readonly SMFirebaseProvider _firebaseProvider;
        private readonly SMFacebookProvider _facebookProvider;
        private readonly ClientCache _clientCache;

        public BririTorProvider(SMFirebaseProvider firebaseProvider, SMFacebookProvider facebookProvider, ClientCache clientCache)
        {
            _firebaseProvider = firebaseProvider;
            _facebookProvider = facebookProvider;
            _clientCache = clientCache;

            _firebaseProvider.OnAuthorizationTokenReceived += OnFirebaseAuthTokenReceived;
            _firebaseProvider.OnDynamicLinkReceived += OnFirebaseDynamicLinkReceived;
        }
        
        /// <summary>
        /// Reflects only the Firebase provider's state: dependencies resolved and a messaging token
        /// received. Facebook login plays no part in it.
        /// </summary>
        public bool Initialized => _firebaseProvider.Initialized;

        public void Init()
        {
            _firebaseProvider.Init();
            _facebookProvider.Init();
        }

        /// <summary>
        /// Any SystemType other than Facebook and Firebase yields null.
        /// </summary>
        public string GetAuthToken(SystemType type)
        {
            switch (type)
            {
                case SystemType.Facebook:
                    return _facebookProvider.AuthToken;
                case SystemType.Firebase:
                    return _firebaseProvider.AuthToken;
                default:
                    return null;
            }
        }

        public async Task<bool> LoginToFacebook()
        {
            var result = await _facebookProvider.LoginAsync().ConfigureAwait(false);
            return result.LoginSuccess;
        }

        /// <summary>
        /// Resolves a Firebase user id in three ways. With no signed-in Firebase user, it exchanges
        /// the Facebook token for a Firebase credential and signs in. If that throws, it signs in
        /// anonymously. If a Firebase user already exists, it returns that user's id.
        /// </summary>
        public async Task<string> GetFacebookBasedAuthUserId()
        {
            try
            {
                if (FirebaseAuth.DefaultInstance.CurrentUser == null)
                {
                    //throws exception if not logged on facebook
                    var credential = FacebookAuthProvider.GetCredential(_facebookProvider.AuthToken);
                    var fUser = await FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(credential).ConfigureAwait(true);

                    return fUser.UserId;
                }
            }
            catch (Exception e)
            {
                CoreLogger.Log(this, $"FacebookAuthProvider.GetCredential exception occur: {e}", LogLevel.Warning);

                //sign anonymously if not logged via facebook
                if (FirebaseAuth.DefaultInstance.CurrentUser == null)
                {
                    // Falls back to the literal "Unknown referrer" when the anonymous sign-in
                    // yields no user.
                    var fUser = (await FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().ConfigureAwait(true))?.UserId ?? "Unknown referrer";
                    return fUser;
                }
            }
            
            // Reached when a Firebase user was already signed in, or when the catch ran but a user
            // existed by then.
            return FirebaseAuth.DefaultInstance.CurrentUser.UserId;
        }

        public async Task<bool> Share()
        {
            // The user id is awaited first because the share link is requested for that id.
            var uri = await _firebaseProvider.GetThisAppShareLink(await GetFacebookBasedAuthUserId().ConfigureAwait(true)).ConfigureAwait(true);
            if (uri == null)
            {
                CoreLogger.Log(this, "Cannot retrieve shareable link", LogLevel.Error);
            }

            return await _facebookProvider.Share(uri).ConfigureAwait(true);
        }

        /// <summary>
        /// Extracts a referrer id only when no Firebase user is signed in and the link is non-null.
        /// Otherwise, or when the marker is absent, the event carries an explanatory message in
        /// place of an id.
        /// </summary>
        private void OnFirebaseDynamicLinkReceived(string link)
        {
            var idx = -1;
            if (FirebaseAuth.DefaultInstance.CurrentUser == null && link != null)
            {
                const string INVITED_BY = "invitedby=";
                if ((idx = link.IndexOf(INVITED_BY, StringComparison.Ordinal)) != -1)
                {
                    // Takes everything after the marker to the end of the link. For example,
                    // "?invitedby=abc123" gives "abc123", while "?invitedby=abc&x=1" gives
                    // "abc&x=1".
                    var userId = link.Substring(idx + INVITED_BY.Length);
                    CoreGameEventsManager.Publish(this, new FirebaseDynamicLinkReceivedEvent(userId, link));
                    return;
                }
            }
            
            CoreGameEventsManager.Publish(this, new FirebaseDynamicLinkReceivedEvent("No 'invitedby' found in link.", link));
        }

        private void OnFirebaseAuthTokenReceived(string token)
        {
            // The cache is updated before publishing, so subscribers that read ClientCache already
            // see the new token.
            _clientCache.AuthorizationToken = token;

            CoreGameEventsManager.Publish(this, new FirebaseAuthTokenReceivedEvent(token));
        }
    }
    
    
    /// <summary>
    /// ReferrerUserId holds either the referrer id or, when none was extracted, explanatory text.
    /// FullLink is the raw link and may be null.
    /// </summary>
    public class FirebaseDynamicLinkReceivedEvent : CoreGameEvent
    {
        public string ReferrerUserId { get; }
        public string FullLink { get; }

        public FirebaseDynamicLinkReceivedEvent(string referrerUserId, string fullLink)
        {
            ReferrerUserId = referrerUserId;
            FullLink = fullLink;
        }
    }

    public class FirebaseAuthTokenReceivedEvent : CoreGameEvent
    {
        public string AuthToken { get; }

        public FirebaseAuthTokenReceivedEvent(string authToken)
        {
            AuthToken = authToken;
        }
    }
}
