/*
 * Holds one pause's state: its id, used and ready-to-pause flags for each side, and a waiting
 * flag.
 */
namespace VolleyballChampionshipsMultiCommonTypes
{
    public struct DoublePause
    {
        public int PauseId;
        public bool DownPlayerPauseUsed;
        public bool TopPlayerPauseUsed;
        public bool DownPlayerReadyToPause;
        public bool TopPlayerReadyToPause;
        public bool WaitingForPause;
    }
}
