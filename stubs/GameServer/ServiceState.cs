// Stand-in for the game's web service: the in-memory state behind the endpoints that
// WebServiceProvider calls (players, shop catalogue, daily rewards, news, published match
// servers), the records that FirebaseProvider reads and the inbox's CMS posts. It starts empty (daily
// rewards aside) or from a data file (Load, ServiceData.json). Every change goes through this class, under one lock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using VolleyballChampionshipsMultiWebServiceProvider.Lobby;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Responses;
using VolleyballChampionshipsMultiWebServiceProvider.Types;
using VolleyballFirebaseDBProvider;

namespace GameServer
{
    public class Player
    {
        public int Id;
        public string Name;
        public int Stars;
        public List<Item> Items = new List<Item>();
        public DateTime LastLoginDay = DateTime.MinValue;
        public int LoggedInRow;
        /// <summary>Reward token -> reward day, for the days the player may still grab.</summary>
        public Dictionary<string, int> RewardTokens = new Dictionary<string, int>();
    }

    /// <summary>The data file's contents (ServiceData.json).</summary>
    public class ServiceData
    {
        public int NewsVersion;
        public Dictionary<Language, string> News;
        public Dictionary<string, string> RemoteConfig;
        public Newtonsoft.Json.Linq.JObject Database;
        public Dictionary<string, string> Media;
        public Newtonsoft.Json.Linq.JArray Cms;
        public Dictionary<ItemCategory, Dictionary<int, int>> Catalogue;
        public List<int> DailyRewards;
        public Dictionary<string, string> HowTo;
        public Dictionary<string, int> BonusKeys;
    }

    public class ServiceState
    {
        public const int STARTING_STARS = 300;
        public const int REWARD_DAYS = 5;

        private readonly object _lock = new object();
        private readonly RSA _rsa = RSA.Create(2048);
        private int _nextPlayerId = 1;

        /// <summary>Players by their (decrypted) authorization token.</summary>
        public Dictionary<string, Player> Players { get; } = new Dictionary<string, Player>();
        public List<Item> Catalogue { get; } = new List<Item>();
        public List<DailyReward> DailyRewards { get; } = new List<DailyReward>();
        public List<ServerInfo> Servers { get; } = new List<ServerInfo>();
        /// <summary>The latest news: its version and its text per language (none: no news).</summary>
        public int NewsVersion { get; set; }
        public Dictionary<Language, string> NewsText { get; } = new Dictionary<Language, string>();
        /// <summary>The Remote Config values ("{server}" in a value stands for the stand-in's address).</summary>
        public Dictionary<string, string> RemoteConfig { get; } = new Dictionary<string, string>();
        /// <summary>The Firebase database tree the game's listeners read (how_to and bonus_keys aside).</summary>
        public Newtonsoft.Json.Linq.JObject Database { get; set; } = new Newtonsoft.Json.Linq.JObject();
        /// <summary>The inbox's CMS posts (VolleyballCMSProvider's fields; "{server}" in one stands for the stand-in's address).</summary>
        public Newtonsoft.Json.Linq.JArray Posts { get; set; } = new Newtonsoft.Json.Linq.JArray();
        /// <summary>Files served under media/ (the banner's image, a post's picture), by name.</summary>
        public Dictionary<string, byte[]> Media { get; } = new Dictionary<string, byte[]>();
        /// <summary>The Firebase "how_to" records, by HowToKey name.</summary>
        public Dictionary<string, string> HowToTexts { get; } = new Dictionary<string, string>();
        /// <summary>Bonus keys and the stars each gives; the database holds the keys encrypted.</summary>
        public Dictionary<string, int> BonusKeys { get; } = new Dictionary<string, int>();
        /// <summary>The day the server counts logins by (UTC date unless a test sets it).</summary>
        public Func<DateTime> Today { get; set; } = () => DateTime.UtcNow.Date;

        /// <summary>The data file the host and the standalone stand-in start from (README, "Stand-ins").</summary>
        public static string DataFile => System.IO.Path.Combine(AppContext.BaseDirectory, "ServiceData.json");

        public ServiceState()
        {
            for (int day = 1; day <= REWARD_DAYS; day++)
            {
                DailyRewards.Add(new DailyReward { RewardDay = day, Currency = new Currency { Quantity = day * 20 } });
            }
        }

        /// <summary>
        /// Takes the state from a data file: the news (its version and its text per language), the Remote Config
        /// values, the database tree, the CMS posts, the media files (base64), the catalogue (per category, the game's product
        /// id and its price in stars; the item's Id is the product id the game matches), the daily rewards, the
        /// how-to texts and the bonus keys.
        /// </summary>
        public void Load(string path)
        {
            ServiceData data = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceData>(System.IO.File.ReadAllText(path));
            lock (_lock)
            {
                Catalogue.Clear();
                foreach (var category in (data.Catalogue ?? new Dictionary<ItemCategory, Dictionary<int, int>>()).OrderBy(c => c.Key))
                {
                    foreach (var price in category.Value)
                    {
                        Catalogue.Add(new Item(price.Key, 0, category.Key + "_" + price.Key, Stars(price.Value), category.Key, 1));
                    }
                }
                if (data.DailyRewards != null)
                {
                    DailyRewards.Clear();
                    DailyRewards.AddRange(data.DailyRewards.Select((stars, i) => new DailyReward { RewardDay = i + 1, Currency = Stars(stars) }));
                }
                NewsVersion = data.NewsVersion;
                Copy(data.News, NewsText);
                Copy(data.RemoteConfig, RemoteConfig);
                Database = data.Database ?? new Newtonsoft.Json.Linq.JObject();
                Posts = data.Cms ?? new Newtonsoft.Json.Linq.JArray();
                Copy(data.Media?.ToDictionary(m => m.Key, m => Convert.FromBase64String(m.Value)), Media);
                Copy(data.HowTo, HowToTexts);
                Copy(data.BonusKeys, BonusKeys);
            }
        }

        private static void Copy<TKey, TValue>(Dictionary<TKey, TValue> from, Dictionary<TKey, TValue> to)
        {
            to.Clear();
            foreach (var entry in from ?? new Dictionary<TKey, TValue>())
            {
                to[entry.Key] = entry.Value;
            }
        }

        public string PublicKeyXml => _rsa.ToXmlString(false);

        /// <summary>The plain text of what a client encrypted with the public key, or null.</summary>
        public string Decrypt(string encrypted)
        {
            try
            {
                return Encoding.UTF8.GetString(_rsa.Decrypt(Convert.FromBase64String(encrypted), RSAEncryptionPadding.OaepSHA1));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private Player FindPlayer(string encryptedToken)
        {
            string token = encryptedToken == null ? null : Decrypt(encryptedToken);
            return token != null && Players.TryGetValue(token, out Player player) ? player : null;
        }

        private static Currency Stars(int quantity) => new Currency { Quantity = quantity };

        private UserInfo ToUserInfo(Player player) => new UserInfo(player.Id, player.Name, player.Items.ToList(), new List<Currency> { Stars(player.Stars) });

        /// <summary>
        /// Logs in (a new token makes a new player). The first login of a day continues the
        /// daily streak when the last one was yesterday (after day 5 it starts again at 1), else
        /// starts it at 1, and gives a token for that day's reward.
        /// </summary>
        public LoginResponse Login(LoginRequest request)
        {
            string token = request?.AuthorizationToken == null ? null : Decrypt(request.AuthorizationToken);
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            lock (_lock)
            {
                if (!Players.TryGetValue(token, out Player player))
                {
                    player = new Player { Id = _nextPlayerId++, Stars = STARTING_STARS };
                    player.Name = "Player" + player.Id;
                    Players[token] = player;
                }
                DateTime today = Today();
                bool firstLoginToday = player.LastLoginDay != today;
                if (firstLoginToday)
                {
                    player.LoggedInRow = player.LastLoginDay == today.AddDays(-1) ? player.LoggedInRow % REWARD_DAYS + 1 : 1;
                    player.LastLoginDay = today;
                    player.RewardTokens[Guid.NewGuid().ToString("N")] = player.LoggedInRow;
                }
                var rewards = player.RewardTokens.Select(t => new DailyReward(t.Value, RewardOfDay(t.Value).Currency, t.Key)).ToList();
                return new LoginResponse(firstLoginToday, player.LoggedInRow, ToUserInfo(player), rewards);
            }
        }

        private DailyReward RewardOfDay(int day) => DailyRewards.First(r => r.RewardDay == day);

        public GetPlayerInternalIdResponse GetPlayerId(ClientAuthorizationRequest request)
        {
            lock (_lock)
            {
                Player player = FindPlayer(request?.AuthorizationToken);
                return player == null ? null : new GetPlayerInternalIdResponse { Id = player.Id };
            }
        }

        public GameItemsAndCurrencyResponse GetItemsAndCurrencies()
        {
            lock (_lock)
            {
                return new GameItemsAndCurrencyResponse(Catalogue.ToList(), new List<Currency> { Stars(STARTING_STARS) });
            }
        }

        public List<DailyReward> GetDailyRewards()
        {
            lock (_lock)
            {
                return DailyRewards.Select(r => new DailyReward { RewardDay = r.RewardDay, Currency = Stars(r.Currency.Quantity) }).ToList();
            }
        }

        /// <summary>Gives the reward a token stands for, once; null for an unknown player or token.</summary>
        public DailyReward GrabDailyReward(GrabDailyRewardRequest request)
        {
            lock (_lock)
            {
                Player player = FindPlayer(request?.AuthorizationToken);
                if (player == null || request.RewardToken == null || !player.RewardTokens.TryGetValue(request.RewardToken, out int day))
                {
                    return null;
                }
                player.RewardTokens.Remove(request.RewardToken);
                DailyReward reward = RewardOfDay(day);
                player.Stars += reward.Currency.Quantity;
                return new DailyReward(day, reward.Currency, request.RewardToken);
            }
        }

        /// <summary>
        /// Buys a catalogue item for its cost in stars: false when the player has too few stars or
        /// owns it already, null for an unknown player or item. The request names only the id, which
        /// each category numbers on its own: the first item of that id the player lacks is bought, in the
        /// catalogue's order (stadiums, teams, balls, effects).
        /// </summary>
        public bool? BuyItem(BuyItemRequest request)
        {
            lock (_lock)
            {
                Player player = FindPlayer(request?.AuthorizationToken);
                var items = Catalogue.Where(i => i.Id == request?.ItemId).ToList();
                if (player == null || items.Count == 0)
                {
                    return null;
                }
                Item item = items.FirstOrDefault(i => !player.Items.Any(o => o.Id == i.Id && o.Category == i.Category));
                if (item == null || player.Stars < item.Cost.Quantity)
                {
                    return false;
                }
                player.Stars -= item.Cost.Quantity;
                player.Items.Add(item);
                return true;
            }
        }

        public string GenerateShareLink(ClientAuthorizationRequest request, string baseUrl, bool forNewVersion)
        {
            string user = request?.AuthorizationToken == null ? null : Decrypt(request.AuthorizationToken);
            if (string.IsNullOrEmpty(user))
            {
                return null;
            }
            return baseUrl + (forNewVersion ? "share/new/" : "share/") + Uri.EscapeDataString(user);
        }

        /// <summary>An available published match server, or null.</summary>
        public ServerInfo GetServer()
        {
            lock (_lock)
            {
                return Servers.FirstOrDefault(s => s.Available);
            }
        }

        /// <summary>Adds, updates or (on Close) removes the match server at the given address.</summary>
        public bool PublishServer(PublishServerStateRequest request)
        {
            if (string.IsNullOrEmpty(request.ServerAuthorizationToken))
            {
                return false;
            }
            lock (_lock)
            {
                Servers.RemoveAll(s => s.Address == request.PublicIpAddress && s.Port == request.Port);
                if (request.State != ServerState.Close)
                {
                    Servers.Add(new ServerInfo { Address = request.PublicIpAddress, PrivateAddress = request.LocalIpAddress, Port = request.Port, Available = request.State == ServerState.Available });
                }
                return true;
            }
        }

        /// <summary>The latest news when the client has seen an older version.</summary>
        public WhatsNewResponse GetNews(GetWhatsNewRequest request)
        {
            lock (_lock)
            {
                if (NewsVersion == 0 || request.ClientVersion >= NewsVersion)
                {
                    return new WhatsNewResponse(WhatsNewStatus.None, null, NewsVersion);
                }
                if (!NewsText.TryGetValue(request.Language, out string text))
                {
                    return new WhatsNewResponse(WhatsNewStatus.NotForGivenVersion, null, NewsVersion);
                }
                return new WhatsNewResponse(WhatsNewStatus.AvailableNews, text, NewsVersion);
            }
        }

        /// <summary>The Remote Config values, "{server}" replaced by the stand-in's address.</summary>
        public Dictionary<string, string> GetRemoteConfig(string baseUrl)
        {
            lock (_lock)
            {
                return RemoteConfig.ToDictionary(v => v.Key, v => v.Value.Replace("{server}", baseUrl));
            }
        }

        /// <summary>The CMS posts, "{server}" replaced by the stand-in's address.</summary>
        public Newtonsoft.Json.Linq.JArray GetPosts(string baseUrl)
        {
            lock (_lock)
            {
                return Newtonsoft.Json.Linq.JArray.Parse(Posts.ToString().Replace("{server}", baseUrl));
            }
        }

        /// <summary>The database node at the path (keys split by '/'), or null when absent.</summary>
        public Newtonsoft.Json.Linq.JToken GetDatabaseNode(string path)
        {
            lock (_lock)
            {
                Newtonsoft.Json.Linq.JToken node = Database;
                foreach (string key in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    node = (node as Newtonsoft.Json.Linq.JObject)?[key];
                }
                return node?.DeepClone();
            }
        }

        public byte[] GetMedia(string name)
        {
            lock (_lock)
            {
                return Media.TryGetValue(name, out byte[] bytes) ? bytes : null;
            }
        }

        public Record GetHowToRecord(string key)
        {
            lock (_lock)
            {
                return HowToTexts.TryGetValue(key, out string text) ? new Record { Key = key, Value = text } : null;
            }
        }

        /// <summary>The bonus key records: each key encrypted with the server's public key, and its stars.</summary>
        public List<Record> GetBonusKeyRecords()
        {
            lock (_lock)
            {
                return BonusKeys.Select(k => new Record { Key = Convert.ToBase64String(_rsa.Encrypt(Encoding.UTF8.GetBytes(k.Key), RSAEncryptionPadding.OaepSHA1)), Value = k.Value.ToString() }).ToList();
            }
        }
    }
}
