/*
 * Six positions; only Pos1 is given a value, so Pos1 to Pos6 map to 0 through 5.
 */
namespace TeamsAndContenders
{
    public enum TeamPosition
    {
        Pos1 = 0,
        Pos2,
        Pos3,
        Pos4,
        Pos5,
        Pos6,
    }
}
