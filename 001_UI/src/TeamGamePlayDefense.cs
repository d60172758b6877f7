/// <summary>
/// Defend stage: it accepts only the DefenseDown collider and hands trajectory changes to the base
/// player selection with the Defend stage. After a pass it moves the passer to an attacking
/// position. On reset it clears the crosshair controller.
/// </summary>
public abstract class TeamGamePlayDefense : TeamGamePlayBase
{
    protected override bool IsCorrectCollider(En_PlayerColliderType vrpType)
    {
        return vrpType == En_PlayerColliderType.DefenseDown;
    }

    public override void OnEventBallTrajectoryChanged(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo)
    {
        base.OnEventBallTrajectoryChangedSelectPlayer(vrpController, vrpInfo, En_PlayStageType.Defend);
    }

    protected void OnPassMade(TeamGamePlayController vrpController, PlayerScript vrpPlayer)
    {
        vrpController.Pr_Team.Pr_Positions.MovePlayerToAttackingPosition(vrpPlayer, true);
    }

    public override void Reset()
    {
        base.Reset();

        Pr_CrosshairController = null;
    }
}
