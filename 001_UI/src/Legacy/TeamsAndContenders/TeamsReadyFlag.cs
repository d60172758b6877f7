/*
 * Tracks whether each of the two teams has signalled ready; Reset sets both back to false.
 */
namespace Legacy.TeamsAndContenders
{
    internal class TeamsReadyFlag
    {
        public bool TeamUpIsReady;
        public bool TeamDownIsReady;


        public void Reset()
        {
            TeamUpIsReady = false;
            TeamDownIsReady = false;
        }

        /// <summary>
        /// True only once both teams are flagged.
        /// </summary>
        public bool AreTeamsReady => TeamDownIsReady && TeamUpIsReady;
    }
}
