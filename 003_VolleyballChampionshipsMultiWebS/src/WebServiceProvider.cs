/*
 * Client for the game's web service. It first fetches the server's public RSA key as XML through
 * Initialize. GetClientAuthorizationRequest and GetLoginRequest then use that key to encrypt
 * tokens, and both throw until a key is loaded. The remaining methods send typed requests to fixed
 * relative paths and return WebServiceResponse wrappers. They POST a JSON body when they take an
 * argument and use GET otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VolleyballChampionshipsMultiWebServiceProvider.Lobby;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Responses;
using VolleyballChampionshipsMultiWebServiceProvider.RSA;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace VolleyballChampionshipsMultiWebServiceProvider
{
    public class WebServiceProvider : SMAsyncHttpProvider
    {
        /// <summary>
        /// Null until Initialize gets a key; whether it is set is what Initialized reports.
        /// </summary>
        private RsaClient _rsaClient;

        /// <summary>
        /// Default timeout in milliseconds, so each request is cancelled after 8 seconds.
        /// </summary>
        private const int REQUESTS_TIMEOUT = 8000;
        private const string BASE_SERVICE_URL = "http://www.volleyball-service.example/";

        private const string GENERATE_SHAREABLE_LINK = "game/share/generate_link";
        private const string GENERATE_SHAREABLE_LINK_NEW = "game/share/new/generate_link";
        private const string GET_USER_INTERNAL_ID = "game/player/get_id";
        private const string LOGIN = "game/player/login";
        private const string GET_SERVER_INFO = "game/servers";
        private const string PUBLISH_SERVER_STATE = "game/servers/publish";
        private const string GETS_NEWS = "game/whats_new";
        private const string GET_PUBLIC_RSA = "game/get_public_rsa";
        private const string ALL_ITEMS_AND_CURRENCIES = "game/items/all";
        private const string DAILY_REWARDS = "game/daily_rewards";
        private const string DAILY_REWARDS_GRAB = "game/daily_rewards/grab";
        private const string BUY_ITEM = "game/items/buy";

        public bool Initialized => _rsaClient != null;

        /// <summary>
        /// With autoInitialize, the key fetch starts on a thread-pool task and the constructor
        /// returns at once, so Initialized can still be false right afterwards. Await Initialize
        /// directly when the key is needed immediately.
        /// </summary>
        public WebServiceProvider(bool autoInitialize, string url = BASE_SERVICE_URL, int requestsTimeout = REQUESTS_TIMEOUT) : base(url, requestsTimeout)
        {
            if (autoInitialize)
            {
                Task.Run(async () =>
               {
                   await Initialize().ConfigureAwait(false);
               }).ConfigureAwait(false);
            }
        }

        private async Task<RsaClient> InternalInitialize()
        {
            var response = await GetAsyncString(GET_PUBLIC_RSA).ConfigureAwait(false);
            // A failed fetch yields null rather than throwing; a timeout or network error still
            // throws from GetAsyncString.
            return response.IsSuccessful ? new RsaClient(response.Value) : null;
        }

        public async Task Initialize()
        {
            RsaClient rsaClient = await InternalInitialize().ConfigureAwait(false);
            // Assigned even when null, so a failed re-initialization drops a previously loaded
            // key.
            _rsaClient = rsaClient;
        }

        public ClientAuthorizationRequest GetClientAuthorizationRequest(string authorizationToken)
        {
            if (!Initialized)
            {
                throw new Exception("WebServiceProvider not initialized.");
            }
            // The token is RSA-encrypted and Base64-encoded before wrapping, so reading it
            // requires the matching private key.
            return new ClientAuthorizationRequest(_rsaClient.Encrypt(authorizationToken));
        }

        public LoginRequest GetLoginRequest(LoginType loginType, string authorizationToken)
        {
            if (!Initialized)
            {
                throw new Exception("WebServiceProvider not initialized.");
            }

            return new LoginRequest(_rsaClient.Encrypt(authorizationToken), loginType);
        }

        public async Task<WebServiceResponse<GenerateDynamicLinkResponse>> GetShareableUrl(ClientAuthorizationRequest authorizationRequest)
        {
            return await PostAsync<GenerateDynamicLinkResponse, ClientAuthorizationRequest>(GENERATE_SHAREABLE_LINK, authorizationRequest).ConfigureAwait(false);
        }

        public async Task<WebServiceResponse<GenerateDynamicLinkResponse>> GetShareableUrlForNewVersion(ClientAuthorizationRequest authorizationRequest)
        {
            return await PostAsync<GenerateDynamicLinkResponse, ClientAuthorizationRequest>(GENERATE_SHAREABLE_LINK_NEW, authorizationRequest).ConfigureAwait(false);
        }

        public async Task<WebServiceResponse<GetPlayerInternalIdResponse>> GetInternalClientIdentifier(string authorizationToken)
        {
            // Wraps the token as given, without the RSA client, so this call works before
            // Initialize.
            return await PostAsync<GetPlayerInternalIdResponse, ClientAuthorizationRequest>(GET_USER_INTERNAL_ID, new ClientAuthorizationRequest(authorizationToken)).ConfigureAwait(false);
        }

        public async Task<WebServiceResponse<LoginResponse>> Login(LoginRequest request)
        {
            return await PostAsync<LoginResponse, LoginRequest>(LOGIN, request).ConfigureAwait(false);
        }

        /// <summary>
        /// GET with no body; the reply JSON is read as a single ServerInfo.
        /// </summary>
        public async Task<WebServiceResponse<ServerInfo>> GetServer()
        {
            return await GetAsync<ServerInfo>(GET_SERVER_INFO).ConfigureAwait(false);
        }

        /// <summary>
        /// The reply body is deserialized into an empty PublishServerResponse, so success is read
        /// only from ResponseCode.
        /// </summary>
        public async Task<WebServiceResponse<PublishServerResponse>> PublishServer(PublishServerStateRequest request)
        {
            return await PostAsync<PublishServerResponse, PublishServerStateRequest>(PUBLISH_SERVER_STATE, request).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts ClientVersion and Language as a JSON object; the reply's Status says whether
        /// NewsText applies.
        /// </summary>
        public async Task<WebServiceResponse<WhatsNewResponse>> GetsNews(GetWhatsNewRequest request)
        {
            return await PostAsync<WhatsNewResponse, GetWhatsNewRequest>(GETS_NEWS, request).ConfigureAwait(false);
        }

        public async Task<WebServiceResponse<GameItemsAndCurrencyResponse>> GetAllItemsAndCurrencies()
        {
            return await GetAsync<GameItemsAndCurrencyResponse>(ALL_ITEMS_AND_CURRENCIES).ConfigureAwait(false);
        }

        public async Task<WebServiceResponse<List<DailyReward>>> GetDailyRewards()
        {
            return await GetAsync<List<DailyReward>>(DAILY_REWARDS).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the same path as the parameterless overload but POSTs the user id as a bare JSON
        /// number; for example, 42 is sent as the body 42.
        /// </summary>
        public async Task<WebServiceResponse<List<DailyReward>>> GetDailyRewards(int userId)
        {
            return await PostAsync<List<DailyReward>, int>(DAILY_REWARDS, userId).ConfigureAwait(false);
        }

        public async Task<WebServiceResponse<DailyReward>> GrabDailyReward(GrabDailyRewardRequest request)
        {
            return await PostAsync<DailyReward, GrabDailyRewardRequest>(DAILY_REWARDS_GRAB, request).ConfigureAwait(false);
        }

        public async Task<WebServiceResponse<bool>> BuyItem(BuyItemRequest request)
        {
            // The reply body must be a JSON boolean, such as true, for Value to be set.
            return await PostAsync<bool, BuyItemRequest>(BUY_ITEM, request).ConfigureAwait(false);
        }
    }

}
