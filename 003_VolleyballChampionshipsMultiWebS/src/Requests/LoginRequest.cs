/*
 * Login request body: the login kind plus a token that WebServiceProvider.GetLoginRequest fills
 * with RSA-encrypted text.
 */
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace VolleyballChampionshipsMultiWebServiceProvider.Requests
{
    public class LoginRequest
    {
        public LoginType LoginType;
        public string AuthorizationToken;

        public LoginRequest(string login, LoginType loginType)
        {
            AuthorizationToken = login;
            LoginType = loginType;
        }

        /// <summary>
        /// Leaves LoginType at G, its zero value, and the token null.
        /// </summary>
        public LoginRequest()
        {
        }
    }
}
