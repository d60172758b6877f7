/*
 * Holds a team's internal id and its contender ids; the array passed in is stored as given, so
 * later changes to it show through Contenders.
 */
namespace TeamsAndContenders
{
    public struct PlayerTeam
    {

        public int InternalId { get; }

        public int[] Contenders { get; }


        public PlayerTeam(int internalId, int[] contendersIdentifiers)
        {
            InternalId = internalId;

            
            Contenders = contendersIdentifiers;
        }
    }
}
