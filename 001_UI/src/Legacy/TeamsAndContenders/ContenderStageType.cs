/*
 * Stages of a contender's play: serve, defend, pass and strike.
 */
namespace Legacy.TeamsAndContenders
{
    public enum ContenderStageType
    {
        Serve,
        Defend,
        Pass,
        Strike
    }
}
