/*
 * A static field holding one ServerInfo for the whole process; it stays at its default until it is
 * assigned.
 */
using VolleyballChampionshipsMultiWebServiceProvider.Lobby;

namespace UI.MainMenu
{
    public static class ServerInfoHolder
    {
        public static ServerInfo Info;
    }
}
