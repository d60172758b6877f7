/*
 * Whether to update the ball trajectory: don't, skip this one, update, or update on request.
 */
namespace Legacy.TeamsAndContenders
{
    public enum UpdateBallTrajectory
    {
        Dont,
        SkipThis,
        DoUpdate,
        AskedForUpdate
    }
}
