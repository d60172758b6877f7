/*
 * A team contender's name and nominal position, which defaults to HITTER.
 * GetDisplayShortPositionTag builds a translation key from the position, so HITTER gives
 * POS_HITTER.
 */
namespace TeamsAndContenders.Single
{
    public class TeamContender
    {
        public int TeamId { get; set; }
        public string Name { get; set; }
        public ContenderPositionName Position = ContenderPositionName.HITTER;

        public override string ToString()
        {
            return "Name : " + Name + " NominalPosition " + Position;
        }

        public string GetDisplayShortPositionTag()
        {
            return "POS_" + Position.ToString().ToUpper();
        }
    }
}
