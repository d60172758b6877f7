/*
 * Wraps the Facebook SDK's callback-based calls in awaitable methods by polling a flag that the
 * callback sets. LoginAsync and Share each start the SDK call, wait in 15 ms Task.Delay steps
 * until the callback has run, and then return what it captured.
 */
using System;
using System.Threading.Tasks;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Facebook.Unity;
using UI.Popups;

namespace BririTor
{
    /// <summary>
    /// LoginSuccess is derived solely from whether a token was captured, so a null token means
    /// failure.
    /// </summary>
    public struct SMFacebookLoginResult
    {
        public bool LoginSuccess { get; }
        public AccessToken Token { get; }
        
        public SMFacebookLoginResult(AccessToken token)
        {
            Token = token;
            LoginSuccess = token != null;
        }
    }
    
    [CoreRegister]
    public class SMFacebookProvider
    {
        public bool Initialized => FB.IsLoggedIn;

        /// <summary>
        /// The first call initializes the SDK; calls after that only log an app activation.
        /// </summary>
        public void Init()
        {
            CoreLogger.Log(this, "Initializing facebook provider.", LogLevel.DevelopmentInfo);
          
            if (!FB.IsInitialized)
            {
                FB.Init();
            }
            else
            {
                FB.ActivateApp();
            }
        }

        public async Task<SMFacebookLoginResult> LoginAsync()
        {
            var finished = false;
            AccessToken token = null;

            // The token is captured only if the SDK reports a logged-in state when the callback
            // runs. A cancelled or failed login leaves it null.
            FB.LogInWithReadPermissions(null, result =>
            {
                if (FB.IsLoggedIn)
                {
                    token = AccessToken.CurrentAccessToken;
                }

                finished = true;
            });

            while (finished == false)
            {
                await Task.Delay(15).ConfigureAwait(true);
            }

            return new SMFacebookLoginResult(token);
        }

        public async Task<bool> Share(Uri uri)
        {
            var finished = false;
            var response = false;
            
            FB.ShareLink(uri, callback: shareResult =>
            {
                // Counts as success only when the share was not cancelled and Error is null or
                // empty.
                response = !shareResult.Cancelled && string.IsNullOrEmpty(shareResult.Error);
                finished = true;
            });
            
            while (finished == false)
            {
                await Task.Delay(15).ConfigureAwait(false);
            }

            return response;
        }

        public string AuthToken => AccessToken.CurrentAccessToken.TokenString;

        public string UserId => AccessToken.CurrentAccessToken.UserId;
    }
}
