/*
 * Request body carrying only an authorization token; it is the base for other authorized requests,
 * whose extra fields are serialized alongside it.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Requests
{
    public class ClientAuthorizationRequest
    {
        public string AuthorizationToken { get; set; }

        public ClientAuthorizationRequest(string authorizationToken)
        {
            AuthorizationToken = authorizationToken;
        }
    }
}
