// Stand-in for the game's match server (multiplayer quick match): two clients connect over TCP on
// 127.0.0.1, each gets its own UDP socket, and the server keeps one match of two players. Messages are
// 002's NetworkRequest batches (SerializeArray), on TCP each preceded by its length (4 bytes,
// little-endian), on UDP one batch a datagram, as the client's ClientNetworkLayer sends them.
// Handshake: the server asks for a confirmation, the client answers with its token, team and nick, the
// server accepts with the client's network id and UDP port (or refuses a third player). When the second
// player is in, both get MatchIsFull; ready changes go to both; when both are ready both get
// MatchStarting. In the match each request goes to both players (the clients act on the echo) with the
// sender's network id filled in, except mouse touches, which the sender has applied already and which
// go to the other player only. Pause, ContendersInitiated and LatencyChecker are answered by the server.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using VolleyballChampionshipsMultiCommonTypes;

namespace GameServer
{
    /// <summary>
    /// Runs one two-player match at a time. Start registers the serializer types, creates the
    /// match, starts a once-a-second latency timer and an accept loop. Each accepted TCP client
    /// gets its own reading task, and each joined player gets a second task for its UDP socket.
    /// Those reading tasks and the timer go through Handle, Leave or CheckLatency under one shared
    /// lock, so they change the player slots and the match one thread at a time. Writes to one TCP
    /// stream are also serialized by that connection's own lock. A connection without a slot can
    /// only confirm or disconnect, and its other requests are dropped. When the last player leaves,
    /// a new match with the next match id replaces the old one.
    /// </summary>
    public class MatchServer
    {
        /// <summary>How often each player gets a LatencyChecker; it also keeps the client's 6 s TCP silence check quiet.</summary>
        public const int LATENCY_CHECK_INTERVAL_MS = 1000;
        /// <summary>A second AcceptTeamPoints within this time is the other client reporting the same point.</summary>
        public const int ACCEPT_POINTS_REPEAT_MS = 1000;

        private class Connection
        {
            public TcpClient Tcp;
            public NetworkStream Stream;
            public UdpClient Udp;
            public IPEndPoint UdpRemote;
            public int NetworkId;
            public readonly object SendLock = new object();
        }

        private delegate void Stamp<T>(ref T request, int networkId);

        private readonly object _lock = new object();
        private readonly Random _random = new Random();
        /// <summary>Player A (bottom) and player B (top).</summary>
        private readonly Connection[] _players = new Connection[2];
        private MatchEntity _match;
        private int _nextNetworkId = 1;
        private int _nextMatchId = 1;
        private TcpListener _listener;
        private Timer _latencyTimer;

        public int Port { get; private set; }

        /// <summary>Listens on 127.0.0.1 at the port (0: any free port; Port tells which).</summary>
        public void Start(int port)
        {
            new ZeroFormatterTypesInitializer().RegisterTypes();
            NewMatch();
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _latencyTimer = new Timer(_ => CheckLatency(), null, LATENCY_CHECK_INTERVAL_MS, LATENCY_CHECK_INTERVAL_MS);
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            _latencyTimer?.Dispose();
            _listener?.Stop();
            lock (_lock)
            {
                foreach (Connection player in _players)
                {
                    Close(player);
                }
                Array.Clear(_players, 0, _players.Length);
            }
        }

        private void NewMatch()
        {
            _match = new MatchEntity(_nextMatchId++, 0, 0, _random.Next(), default, default, 0f, false);
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = await _listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                tcp.NoDelay = true;
                var connection = new Connection { Tcp = tcp, Stream = tcp.GetStream() };
                SendTcp(connection, new ConfirmationRequest(ConfirmationRequest.ConformationState.RequestConfirmation).ToRequest(ConfirmationRequest.REQUEST_IDENTIFIER));
                _ = Task.Run(() => ReadTcp(connection));
            }
        }

        private void ReadTcp(Connection connection)
        {
            try
            {
                byte[] length = new byte[sizeof(int)];
                while (ReadExactly(connection.Stream, length))
                {
                    byte[] data = new byte[BinaryPrimitives.ReadInt32LittleEndian(length)];
                    if (!ReadExactly(connection.Stream, data))
                    {
                        break;
                    }
                    foreach (NetworkRequest request in data.DeserializeArray<NetworkRequest>())
                    {
                        if (!Handle(connection, request, false))
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Closed, cut off or not speaking the protocol: the player leaves.
            }
            Leave(connection);
        }

        private async Task ReadUdp(Connection connection)
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await connection.Udp.ReceiveAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                connection.UdpRemote = received.RemoteEndPoint;
                foreach (NetworkRequest request in received.Buffer.DeserializeArray<NetworkRequest>())
                {
                    Handle(connection, request, true);
                }
            }
        }

        private static bool ReadExactly(NetworkStream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int chunk = stream.Read(buffer, read, buffer.Length - read);
                if (chunk == 0)
                {
                    return false;
                }
                read += chunk;
            }
            return true;
        }

        /// <summary>Handles one request; false when the connection is done with.</summary>
        private bool Handle(Connection connection, NetworkRequest request, bool udp)
        {
            lock (_lock)
            {
                int slot = Array.IndexOf(_players, connection);
                switch ((NetworkRequestId)request.Id)
                {
                    case NetworkRequestId.Confirmation:
                        return slot >= 0 || Join(connection, request.Data.Deserialize<ConfirmationRequest>());
                    case NetworkRequestId.Disconnection:
                        Leave(connection);
                        return false;
                }
                if (slot < 0)
                {
                    return true;
                }
                switch ((NetworkRequestId)request.Id)
                {
                    case NetworkRequestId.InitiateUdpConnection:
                        break;
                    case NetworkRequestId.MatchChangeReadyStatus:
                        ChangeReadyStatus(connection, slot, request.Data.Deserialize<MatchChangeReadyStatusRequest>().IsReady);
                        break;
                    case NetworkRequestId.ContendersInitiated:
                        MatchPlayerEntity player = Player(slot);
                        player.TeamInitiated = true;
                        SetPlayer(slot, player);
                        if (_match.NetworkPlayerA.TeamInitiated && _match.NetworkPlayerB.TeamInitiated)
                        {
                            SendToBoth(new BothPlayersInitiatedRequest().ToRequest(BothPlayersInitiatedRequest.REQUEST_IDENTIFIER), false);
                        }
                        break;
                    case NetworkRequestId.LatencyChecker:
                        DateTime sent = request.Data.Deserialize<LatencyCheckerRequest>().DateTime;
                        SendTcp(connection, new LatencyInfoRequest((int)(DateTime.UtcNow - sent).TotalMilliseconds).ToRequest(LatencyInfoRequest.REQUEST_IDENTIFIER));
                        break;
                    case NetworkRequestId.Pause:
                        RequestPause(connection, slot, request.Data.Deserialize<PauseRequest>());
                        break;
                    case NetworkRequestId.PauseReadyConfirmation:
                        ConfirmPause(slot, request.Data.Deserialize<PauseReadyConfirmationRequest>().PauseId);
                        break;
                    case NetworkRequestId.AcceptTeamPoints:
                        if ((DateTime.UtcNow - _match.LastTimeReceivedAcceptTeamPointRequest).TotalMilliseconds >= ACCEPT_POINTS_REPEAT_MS)
                        {
                            _match.LastTimeReceivedAcceptTeamPointRequest = DateTime.UtcNow;
                            SendToBoth(request, udp);
                        }
                        break;
                    case NetworkRequestId.MouseTouch:
                        request.Data = Stamped(request.Data, connection.NetworkId, (ref MouseTouchRequest r, int id) => r.PlayerNetworkId = id);
                        Send(_players[1 - slot], request, udp);
                        break;
                    default:
                        request.Data = WithSender(request, connection.NetworkId);
                        SendToBoth(request, udp);
                        break;
                }
                return true;
            }
        }

        /// <summary>Takes the client into the first free slot, or refuses it when the match is full or started.</summary>
        private bool Join(Connection connection, ConfirmationRequest confirmation)
        {
            int slot = Array.IndexOf(_players, null);
            if (confirmation.State != ConfirmationRequest.ConformationState.Confirmation || slot < 0 || _match.MatchStarted)
            {
                SendTcp(connection, new ConfirmationRequest(ConfirmationRequest.ConformationState.ConfirmationFailed).ToRequest(ConfirmationRequest.REQUEST_IDENTIFIER));
                Close(connection);
                return false;
            }
            connection.NetworkId = _nextNetworkId++;
            connection.Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            _ = Task.Run(() => ReadUdp(connection));
            _players[slot] = connection;
            SetPlayer(slot, new MatchPlayerEntity(connection.NetworkId, connection.NetworkId, confirmation.TeamId, confirmation.Nickname));
            SendTcp(connection, new ConfirmationRequest(((IPEndPoint)connection.Udp.Client.LocalEndPoint).Port, connection.NetworkId).ToRequest(ConfirmationRequest.REQUEST_IDENTIFIER));
            if (_match.IsAssigned)
            {
                SendToBoth(new MatchIsFullRequest(_match).ToRequest(MatchIsFullRequest.REQUEST_IDENTIFIER), false);
            }
            return true;
        }

        /// <summary>A player left or was cut off: the other player is told, and the match starts afresh once both are gone.</summary>
        private void Leave(Connection connection)
        {
            lock (_lock)
            {
                int slot = Array.IndexOf(_players, connection);
                Close(connection);
                if (slot < 0)
                {
                    return;
                }
                _players[slot] = null;
                SetPlayer(slot, default);
                Connection other = _players[1 - slot];
                if (other != null)
                {
                    SendTcp(other, new DisconnectionRequest().ToRequest(DisconnectionRequest.REQUEST_IDENTIFIER));
                }
                else
                {
                    NewMatch();
                }
            }
        }

        private void ChangeReadyStatus(Connection connection, int slot, bool isReady)
        {
            if (!_match.IsAssigned || _match.MatchStarted)
            {
                return;
            }
            MatchPlayerEntity player = Player(slot);
            player.IsReady = isReady;
            SetPlayer(slot, player);
            SendToBoth(new MatchChangeReadyStatusRequest(isReady, connection.NetworkId).ToRequest((byte)MatchChangeReadyStatusRequest.REQUEST_IDENTIFIER), false);
            if (_match.BothPlayersReady)
            {
                _match.MatchStarted = true;
                SendToBoth(new MatchStartingRequest(_match).ToRequest((byte)MatchStartingRequest.REQUEST_IDENTIFIER), false);
            }
        }

        /// <summary>
        /// Active: each player may ask once; both are told who asked and the pause id, and the pause starts
        /// when both confirm they are ready for it. Not active (continue): the pause with that id ends for both.
        /// </summary>
        private void RequestPause(Connection connection, int slot, PauseRequest request)
        {
            DoublePause pause = _match.Pause;
            bool paused = pause.DownPlayerReadyToPause && pause.TopPlayerReadyToPause;
            if (request.Active)
            {
                bool used = slot == 0 ? pause.DownPlayerPauseUsed : pause.TopPlayerPauseUsed;
                if (used || paused || pause.WaitingForPause)
                {
                    return;
                }
                pause.PauseId++;
                pause.WaitingForPause = true;
                pause.DownPlayerPauseUsed |= slot == 0;
                pause.TopPlayerPauseUsed |= slot == 1;
                _match.Pause = pause;
                SendToBoth(new PauseRequest(true, connection.NetworkId, pause.PauseId).ToRequest(PauseRequest.REQUEST_IDENTIFIER), false);
            }
            else if (paused && request.PauseId == pause.PauseId)
            {
                pause.DownPlayerReadyToPause = false;
                pause.TopPlayerReadyToPause = false;
                _match.Pause = pause;
                SendToBoth(new PauseStartStopRequest(false).ToRequest(PauseStartStopRequest.REQUEST_IDENTIFIER), false);
            }
        }

        private void ConfirmPause(int slot, int pauseId)
        {
            DoublePause pause = _match.Pause;
            if (!pause.WaitingForPause || pauseId != pause.PauseId)
            {
                return;
            }
            pause.DownPlayerReadyToPause |= slot == 0;
            pause.TopPlayerReadyToPause |= slot == 1;
            if (pause.DownPlayerReadyToPause && pause.TopPlayerReadyToPause)
            {
                pause.WaitingForPause = false;
                SendToBoth(new PauseStartStopRequest(true).ToRequest(PauseStartStopRequest.REQUEST_IDENTIFIER), false);
            }
            _match.Pause = pause;
        }

        private void CheckLatency()
        {
            lock (_lock)
            {
                foreach (Connection player in _players)
                {
                    if (player != null)
                    {
                        SendTcp(player, new LatencyCheckerRequest(DateTime.UtcNow).ToRequest(LatencyCheckerRequest.REQUEST_IDENTIFIER));
                    }
                }
            }
        }

        private MatchPlayerEntity Player(int slot)
        {
            return slot == 0 ? _match.NetworkPlayerA : _match.NetworkPlayerB;
        }

        private void SetPlayer(int slot, MatchPlayerEntity player)
        {
            if (slot == 0)
            {
                _match.NetworkPlayerA = player;
            }
            else
            {
                _match.NetworkPlayerB = player;
            }
        }

        /// <summary>The request's data with the sender's network id in it, for the requests that carry one.</summary>
        private static byte[] WithSender(NetworkRequest request, int networkId)
        {
            byte[] data = request.Data;
            switch ((NetworkRequestId)request.Id)
            {
                case NetworkRequestId.ActionPassDownForce:
                    return Stamped(data, networkId, (ref ActionPassDownForceRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.ActionPassForce:
                    return Stamped(data, networkId, (ref ActionPassForceRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.ActionStrikeForce:
                    return Stamped(data, networkId, (ref ActionStrikeForceRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.ActionStrikeUpForce:
                    return Stamped(data, networkId, (ref ActionStrikeUpForceRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.AddForce:
                    return Stamped(data, networkId, (ref AddForceRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.BallTouchedNetPrevious:
                    return Stamped(data, networkId, (ref BallTouchedNetPreviousRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.ContenderTouchBall:
                    return Stamped(data, networkId, (ref ContenderTouchBallRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.NetForce:
                    return Stamped(data, networkId, (ref NetForceRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.PrepareForStrikeOnPosition:
                    return Stamped(data, networkId, (ref PrepareForStrikeOnPositionRequest r, int id) => r.PlayerNetworkId = id);
                case NetworkRequestId.ServeForce:
                    return Stamped(data, networkId, (ref ServeForceRequest r, int id) => r.PlayerNetworkId = id);
                default:
                    return data;
            }
        }

        private static byte[] Stamped<T>(byte[] data, int networkId, Stamp<T> stamp)
            where T : struct
        {
            T request = data.Deserialize<T>();
            stamp(ref request, networkId);
            return request.Serialize();
        }

        private void SendToBoth(NetworkRequest request, bool udp)
        {
            foreach (Connection player in _players)
            {
                Send(player, request, udp);
            }
        }

        /// <summary>Over UDP when asked and the player's UDP address is known, else over TCP.</summary>
        private void Send(Connection connection, NetworkRequest request, bool udp)
        {
            if (connection == null)
            {
                return;
            }
            if (udp && connection.UdpRemote != null)
            {
                byte[] data = new[] { request }.SerializeArray();
                try
                {
                    connection.Udp.Send(data, data.Length, connection.UdpRemote);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                }
                return;
            }
            SendTcp(connection, request);
        }

        private static void SendTcp(Connection connection, NetworkRequest request)
        {
            byte[] data = new[] { request }.SerializeArray();
            byte[] length = new byte[sizeof(int)];
            BinaryPrimitives.WriteInt32LittleEndian(length, data.Length);
            lock (connection.SendLock)
            {
                try
                {
                    connection.Stream.Write(length, 0, length.Length);
                    connection.Stream.Write(data, 0, data.Length);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    // The reading side notices the closed connection and lets the player leave.
                }
            }
        }

        private static void Close(Connection connection)
        {
            connection?.Udp?.Dispose();
            connection?.Tcp.Dispose();
        }
    }
}
