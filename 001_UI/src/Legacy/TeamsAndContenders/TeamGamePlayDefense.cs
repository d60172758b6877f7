/*
 * Specialises a play stage for defending: only the DefenseDown collider counts, the receiver is
 * chosen with the Defend stage, and after a pass the passer is sent to an attacking position.
 * Reset also drops the crosshair reference after the base reset has stopped it.
 */
using Ball;
using CommonNetworkLayer.Types;

namespace Legacy.TeamsAndContenders
{
    public abstract class TeamGamePlayDefense : TeamGamePlayBase
    {
        protected override bool IsCorrectCollider(ContenderColliderType colliderType)
        {
            return colliderType == ContenderColliderType.DefenseDown;
        }

        public override void OnEventBallTrajectoryChanged(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info)
        {
            OnEventBallTrajectoryChangedSelectPlayer(controller, info, ContenderStageType.Defend);
        }

        protected void OnPassMade(TeamGamePlayController controller, ContenderScript contender)
        {
            controller.Team.Positions.MovePlayerToAttackingPosition(contender, true);
        }

        public override void Reset()
        {
            base.Reset();
            CrosshairController = null;
        }
    }
}
