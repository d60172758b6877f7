/*
 * Game server entry, tagged with a continent code, that the servers endpoint returns as JSON.
 */
using Newtonsoft.Json;

namespace VolleyballChampionshipsMultiWebServiceProvider.Lobby
{
    public enum ContinentCode
    {
        UNDEFINED,
        EU,
        OC,
        NA,
        AF,
        AS,
        SA,
        AN
    }

    public class ServerInfo
    {
        /// <summary>
        /// Tells Newtonsoft.Json to build instances through this empty constructor and then fill
        /// the settable properties.
        /// </summary>
        [JsonConstructor]
        public ServerInfo() { }

        public string Address { get; set; }
        public string PrivateAddress { get; set; }
        public int Port { get; set; }
        public bool Available { get; set; }
        public ContinentCode ContinentCode { get; set; }
    }
}
