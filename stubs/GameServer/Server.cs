// Stand-in for the game's web service: a plain HTTP server on 127.0.0.1 answering the routes
// WebServiceProvider calls (under game/), the Firebase Realtime Database REST reads that
// FirebaseProvider and the Firebase stand-in make (under firebase/), the Remote Config fetch
// (remote_config), the inbox's CMS (cms) and the media files (media/), in JSON, from its ServiceState.
// It can start the match server stand-in beside it (MatchServer) and hands that one out at game/servers.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VolleyballChampionshipsMultiWebServiceProvider.Lobby;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Responses;

namespace GameServer
{
    public class Server
    {
        public const string FIREBASE_PREFIX = "firebase/";
        public const string REMOTE_CONFIG_PATH = "remote_config";
        public const string MEDIA_PREFIX = "media/";
        public const string CMS_PATH = "cms";

        private HttpListener _listener;
        private Task _loop;

        public ServiceState State { get; } = new ServiceState();
        /// <summary>The match server this web service hands out at game/servers (null: none started).</summary>
        public MatchServer Match { get; private set; }
        public int Port { get; private set; }
        /// <summary>The address the game's web-service setting points at.</summary>
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";
        /// <summary>The address the Firebase setting points at.</summary>
        public string FirebaseUrl => BaseUrl + FIREBASE_PREFIX;
        /// <summary>The address the Remote Config setting points at.</summary>
        public string RemoteConfigUrl => BaseUrl + REMOTE_CONFIG_PATH;
        /// <summary>The address the CMS setting points at.</summary>
        public string CmsUrl => BaseUrl + CMS_PATH;

        /// <summary>Starts the web service at the port and, when matchPort is 0 or more, a match server there (0: any free port).</summary>
        public void Start(int port, int matchPort = -1)
        {
            if (matchPort >= 0)
            {
                Match = new MatchServer();
                Match.Start(matchPort);
                State.Servers.Add(new ServerInfo { Address = "127.0.0.1", PrivateAddress = "127.0.0.1", Port = Match.Port, Available = true });
            }
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _loop = Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
            Match?.Stop();
        }

        private async Task AcceptLoop()
        {
            HttpListener listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            string body;
            try
            {
                string requestBody;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    requestBody = reader.ReadToEnd();
                }
                string path = context.Request.Url.AbsolutePath.TrimStart('/');
                if (path.StartsWith(MEDIA_PREFIX) && State.GetMedia(path.Substring(MEDIA_PREFIX.Length)) is byte[] media)
                {
                    Send(context, 200, "image/png", media);
                    return;
                }
                object result = Route(context.Request.HttpMethod, path, requestBody, out bool raw);
                if (result == null)
                {
                    // A firebase/ route whose answer is null gets 404 in this stub, whereas the
                    // Firebase Realtime Database REST API answers a path with no data with 200 and
                    // the body null.
                    status = path.StartsWith(FIREBASE_PREFIX) ? 404 : 400;
                    body = string.Empty;
                }
                else
                {
                    body = raw ? (string)result : JsonConvert.SerializeObject(result);
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                status = 404;
                body = string.Empty;
            }
            catch (JsonException)
            {
                status = 400;
                body = string.Empty;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                status = 500;
                body = string.Empty;
            }
            Send(context, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body));
        }

        private static void Send(HttpListenerContext context, int status, string contentType, byte[] bytes)
        {
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        /// <summary>The answer for a route (null: a bad request or nothing found); raw answers are sent as they are.</summary>
        private object Route(string method, string path, string body, out bool raw)
        {
            raw = false;
            bool get = method == "GET";
            switch (path)
            {
                case "game/get_public_rsa" when get:
                    raw = true;
                    return State.PublicKeyXml;
                case "game/player/login" when !get:
                    return State.Login(JsonConvert.DeserializeObject<LoginRequest>(body));
                case "game/player/get_id" when !get:
                    return State.GetPlayerId(JsonConvert.DeserializeObject<ClientAuthorizationRequest>(body));
                case "game/share/generate_link" when !get:
                case "game/share/new/generate_link" when !get:
                    string link = State.GenerateShareLink(JsonConvert.DeserializeObject<ClientAuthorizationRequest>(body), BaseUrl, path.Contains("/new/"));
                    return link == null ? null : (object)new GenerateDynamicLinkResponse(link);
                case "game/servers" when get:
                    return State.GetServer();
                case "game/servers/publish" when !get:
                    return State.PublishServer(JsonConvert.DeserializeObject<PublishServerStateRequest>(body)) ? new PublishServerResponse() : null;
                case "game/whats_new" when !get:
                    return State.GetNews(JsonConvert.DeserializeObject<GetWhatsNewRequest>(body));
                case "game/items/all" when get:
                    return State.GetItemsAndCurrencies();
                case "game/daily_rewards":
                    return State.GetDailyRewards();
                case "game/daily_rewards/grab" when !get:
                    return State.GrabDailyReward(JsonConvert.DeserializeObject<GrabDailyRewardRequest>(body));
                case "game/items/buy" when !get:
                    return State.BuyItem(JsonConvert.DeserializeObject<BuyItemRequest>(body));
                case FIREBASE_PREFIX + "bonus_keys.json" when get:
                    return State.GetBonusKeyRecords();
            }
            if (get && path.StartsWith(FIREBASE_PREFIX + "how_to/") && path.EndsWith(".json"))
            {
                string key = path.Substring((FIREBASE_PREFIX + "how_to/").Length, path.Length - (FIREBASE_PREFIX + "how_to/").Length - ".json".Length);
                return State.GetHowToRecord(key);
            }
            if (get && path == REMOTE_CONFIG_PATH)
            {
                return State.GetRemoteConfig(BaseUrl);
            }
            if (get && path == CMS_PATH)
            {
                return new { news = State.GetPosts(BaseUrl) };
            }
            if (get && path.StartsWith(FIREBASE_PREFIX) && path.EndsWith(".json"))
            {
                return State.GetDatabaseNode(path.Substring(FIREBASE_PREFIX.Length, path.Length - FIREBASE_PREFIX.Length - ".json".Length));
            }
            throw new System.Collections.Generic.KeyNotFoundException(path);
        }
    }
}
