/*
 * Decides whether the AI team accepts the judge's last call; returning false means it disputes it.
 */
using Rules;

namespace Legacy.TeamsAndContenders
{
    public class TeamAIChallengeDecision : TeamChallengeDecision
    {
        public override bool ShowProgressForJudgeDecision => false;

        public override bool AcceptJudgeDecision()
        {
            // When the judge cannot err, or no decision exists yet, there is nothing to dispute.
            if(!Judge.JudgeCanMakeErrorDecisions)
            {
                return true;
            }
            var lastDecision = Judge.JudgeInfo.LastJudgeDecision;
            if (lastDecision == null)
            {
                return true;
            }
            // A call flagged wrong is disputed only when it hurt this team.
            if (lastDecision.IsWrongDecision)
            {
                var teamId = lastDecision.SuffererTeam;
                var myTeamId = Team.TeamId;
                if (teamId == myTeamId)
                {
                    return false;
                }
            }
            else
            {
                // For a correct call, the AI still disputes an Out call within the judge's error
                // range on its own side, and a Field call on a ball outside that range after an
                // opponent's block.
                var isBallOnMySide = Team.IsTeamUp ? lastDecision.BallPosition.z < 0f : lastDecision.BallPosition.z > 0f;
                if (isBallOnMySide)
                {
                    if (Judge.IsBallInRangeOfFieldWithPossibleError(lastDecision.BallPosition))
                    {
                        if (lastDecision.DecisionMade == JudgeDecision.Out)
                        {
                            return false;
                        }
                    }
                }
                else if (lastDecision.LastTouchType == Touches.TouchType.Block && lastDecision.LastTouchingContenderTeamId != Team.TeamId && !Judge.IsBallInRangeOfFieldWithPossibleError(lastDecision.BallPosition) && lastDecision.DecisionMade == JudgeDecision.Field)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
