/*
 * Holds client session values; the network ids are static, so every instance sees the same ids.
 */
using Core.Attributes;
using UnityEngine;

namespace ClientNetworkLayer.Logic
{
    [CoreRegister]
    public class ClientCache
    {
        public string AuthorizationToken { get; set; }
        public string MyNick { get; set; }

        public static int MyNetworkId { get; set; }

        public Vector3 CurrentBallPosition { get; set; }

        /// <summary>
        /// Both ids default to 0, so this reads true until either is set.
        /// </summary>
        public static bool AmIDown => MyNetworkId == BottomNetworkId;

        public static int BottomNetworkId { get; set; }

        public static int TopNetworkId { get; set; }
    }
}
