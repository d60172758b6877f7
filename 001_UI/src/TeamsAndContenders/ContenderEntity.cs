/*
 * Pairs a player team id with a contender id as a plain value, with no check on either number.
 */
namespace TeamsAndContenders
{
    public struct ContenderEntity
    {
        public int PlayerTeamId;

        public int ContenderId;

        public ContenderEntity(int playerTeamId, int contenderId)
        {
            PlayerTeamId = playerTeamId;
            ContenderId = contenderId;
        }
    }

}
