/// <summary>
/// Concrete controller whose trajectory-change handler does nothing, leaving stages unaffected.
/// </summary>
public class TeamGamePlayControllerDefenseTraing : TeamGamePlayController
{
    public override void OnEventBallTrajectoryChanged(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo)
    {
    }
}
