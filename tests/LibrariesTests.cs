/*
 * Tests the libraries against real counterparts. The serializer round trip needs only the
 * registered formatters, while the web-service and Firebase tests start a local game server on a
 * free port and stop it in finally even when an assertion fails. The Game collection keeps these
 * tests from running in parallel with the others, which matters because one test changes a
 * process-wide environment variable.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using VolleyballChampionshipsMultiCommonTypes;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Types;
using VolleyballFirebaseDBProvider;
using Xunit;

namespace Tests
{
    /// <summary>The library parts: 002's wire format, 003's web-service client and 004's Firebase reads.</summary>
    [Collection("Game")]
    public class LibrariesTests
    {
        private static GameServer.Server StartServer()
        {
            // Port 0 lets the OS pick a free port, and the listener is stopped at once so the
            // server can bind that port itself.
            var l_probe = new TcpListener(IPAddress.Loopback, 0);
            l_probe.Start();
            int l_port = ((IPEndPoint)l_probe.LocalEndpoint).Port;
            l_probe.Stop();
            var l_server = new GameServer.Server();
            l_server.State.Load(GameServer.ServiceState.DataFile);
            l_server.Start(l_port);
            return l_server;
        }

        [Fact]
        public void RequestsRoundTripThroughTheirFormattersByteForByte()
        {
            // Registers the request types' formatters before anything is serialized.
            new ZeroFormatterTypesInitializer().RegisterTypes();
            var l_touch = new TouchBeganRequest(new TouchData(new SerializableVector3(1.5f, -2f, 3f), 7), 42);
            NetworkRequest[] l_batch =
            {
                l_touch.ToRequest((byte)TouchBeganRequest.REQUEST_IDENTIFIER),
                new DoChangesRequest().ToRequest(DoChangesRequest.REQUEST_IDENTIFIER)
            };

            byte[] l_bytes = l_batch.SerializeArray();
            NetworkRequest[] l_back = l_bytes.DeserializeArray<NetworkRequest>();
            TouchBeganRequest l_touchBack = l_back[0].Data.Deserialize<TouchBeganRequest>();

            Assert.Equal(new byte[] { TouchBeganRequest.REQUEST_IDENTIFIER, DoChangesRequest.REQUEST_IDENTIFIER }, new[] { l_back[0].Id, l_back[1].Id });
            Assert.Equal((1.5f, -2f, 3f, 7, 42), (l_touchBack.Touch.Position.X, l_touchBack.Touch.Position.Y, l_touchBack.Touch.Position.Z, l_touchBack.Touch.FingerId, l_touchBack.PlayerNetworkId));
            // DoChangesRequest carries no data, so its Data comes back as an empty array rather
            // than null.
            Assert.Empty(l_back[1].Data);
            // Serializing the decoded batch again gives the same bytes, so the round trip loses
            // and reorders nothing.
            Assert.Equal(l_bytes, l_back.SerializeArray());
        }

        [Fact]
        public async Task WebServiceLogsInGrabsTheDailyRewardAndRefusesAPurchaseItCannotPay()
        {
            GameServer.Server l_server = StartServer();
            try
            {
                var l_provider = new WebServiceProvider(false, l_server.BaseUrl, 8000);
                await l_provider.Initialize();
                // A GUID string is 36 characters long, so Substring keeps its first 35.
                LoginRequest l_login = l_provider.GetLoginRequest(LoginType.Firebase, Guid.NewGuid().ToString().Substring(0, 35));

                var l_loginResponse = await l_provider.Login(l_login);
                var l_items = await l_provider.GetAllItemsAndCurrencies();
                DailyReward l_reward = l_loginResponse.Value.DailyRewards[0];
                var l_grab = await l_provider.GrabDailyReward(new GrabDailyRewardRequest(l_login.AuthorizationToken, l_reward.RewardToken));
                // The same reward token is sent a second time, and the server refuses it with 400.
                var l_grabAgain = await l_provider.GrabDailyReward(new GrabDailyRewardRequest(l_login.AuthorizationToken, l_reward.RewardToken));
                // The balance after the grab is the first currency's starting quantity plus what
                // the reward gave. For example, 100 plus 50 gives 150, so the next line picks an
                // item costing 151 or more.
                int l_stars = l_loginResponse.Value.UserInfo.Currency[0].Quantity + l_grab.Value.Currency.Quantity;
                // Find returns the first such item, or null when every item is affordable.
                Item l_tooDear = l_items.Value.Items.Find(i => i.Cost.Quantity > l_stars);
                var l_buy = await l_provider.BuyItem(new BuyItemRequest(l_login.AuthorizationToken, l_tooDear.Id));

                Assert.True(l_provider.Initialized);
                Assert.Equal(1, l_reward.RewardDay);
                Assert.Equal(400, l_grabAgain.ResponseCode);
                // A refused purchase is still a successful request whose value is false, and the
                // server keeps the player's stars and leaves the player with no items.
                Assert.True(l_buy.IsSuccessful);
                Assert.False(l_buy.Value);
                var l_player = Assert.Single(l_server.State.Players).Value;
                Assert.Equal(l_stars, l_player.Stars);
                Assert.Empty(l_player.Items);
            }
            finally
            {
                l_server.Stop();
            }
        }

        [Fact]
        public async Task FirebaseReadsTheHowToTextAndRedeemsNothingWithThePlaceholderKey()
        {
            GameServer.Server l_server = StartServer();
            // The previous value is restored in finally, so later tests see the variable as it
            // was.
            string l_previous = Environment.GetEnvironmentVariable(FirebaseProvider.DATABASE_URL_VARIABLE);
            try
            {
                Environment.SetEnvironmentVariable(FirebaseProvider.DATABASE_URL_VARIABLE, l_server.FirebaseUrl);
                // The server holds 500 stars for this key, yet the provider is expected to return
                // 0 for it.
                l_server.State.BonusKeys["ABCDE12345"] = 500;
                var l_provider = new FirebaseProvider(8000);

                Assert.Equal(l_server.State.HowToTexts[HowToKey.RedeemEnglish.ToString()], await l_provider.GetHowToText(HowToKey.RedeemEnglish));
                Assert.Equal(0, await l_provider.GetStarsEncryptedKey("ABCDE12345"));
            }
            finally
            {
                Environment.SetEnvironmentVariable(FirebaseProvider.DATABASE_URL_VARIABLE, l_previous);
                l_server.Stop();
            }
        }
    }
}
