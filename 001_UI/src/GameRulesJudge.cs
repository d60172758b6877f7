/*
 * Referees volleyball rallies from collision events. OnInit takes the shared GameRules and the
 * judge record stored in the saved game result, then subscribes handlers to ball, net, antenna,
 * serve and score events from the events manager. Each ball handler returns early unless the game
 * is ready and the judge is enabled; otherwise it stores a GameRulesJudgeEntry as the last
 * decision and calls AddPointToTeam. AddPointToTeam disables the judge and pauses the game at
 * once, then awards the point through the points rules after a short random delay. When
 * JudgeCanMakeErrorDecisions is set, line calls use randomly shifted boundaries, and the entry
 * keeps both the called and the exact decision so that GetJudgeDecision can classify either one.
 */
using System.Collections;
using UnityEngine;

public class GameRulesJudge : EventsBase, I_GameRules
{
    /// <summary>
    /// When true, in/out calls for landings on the receiving half use randomly shifted boundaries,
    /// so the recorded call can differ from the exact one. When false, the exact test decides.
    /// </summary>
    public bool JudgeCanMakeErrorDecisions = true;

    public GameRulesJudge()
    {
    }

    public GameRulesJudgeInfo Pr_JudgeInfo { get; set; }

    public GameRules Pr_GameRules { get; internal set; }

    /// <summary>
    /// Must run before any subscribed event fires, because every handler dereferences Pr_GameRules
    /// or Pr_JudgeInfo. Pr_JudgeInfo is the object held by the saved game result, so decisions
    /// written here end up in that record.
    /// </summary>
    public void OnInit(GameRules vrpGameRules)
    {
        Pr_GameRules = vrpGameRules;
        Pr_JudgeInfo = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_JudgeInfo;
        Pr_EventsManager.Ev_BallPassedNet += OnEventBallPassedNet;
        Pr_EventsManager.Ev_BallTouchedAntenna += OnEventBallTouchedAntena;
        Pr_EventsManager.Ev_BallTouchedNet += OnEventBallTouchedNet;
        Pr_EventsManager.Ev_BallTouchedArena += OnEventBallTouchedArena;
        Pr_EventsManager.Ev_PlayerTrickMadeFromSecondLineError += OnEventPlayerTrickMadeFromSecondLine;
        Pr_EventsManager.Ev_BallTouchedStadium += OnEventBallTouchedStadium;
        Pr_EventsManager.Ev_TeamServedBall += OnEventTeamServedBall;
        Pr_EventsManager.Ev_TeamScoredPoint += OnEventTeamScoredPoint;
    }

    private void OnEventPlayerTrickMadeFromSecondLine(PlayerScript vrpPlayer, object vrpSender)
    {
        if(!IsGameReadyForPlay()){
            return;
        }
        // The point goes to the team opposite the faulting player. The entry passes false for
        // serve, strike and tricky-strike context.
        long teamIdRight = Pr_GameRules.GetOtherTeamId(vrpPlayer.Pr_TeamId);
        Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpPlayer.transform.position, En_JudgeDecision.PlayerError, IsAfterBlock(), Pr_GameRules.Pr_Ball, false, false, false);
        AddPointToTeam(teamIdRight);
    }

    private void OnEventTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender)
    {
        // Net checking stays off from a scored point until the next serve turns it back on in
        // OnEventTeamServedBall.
        Pr_JudgeInfo.Pr_CanCheckNet = false;
    }

    private void OnEventBallTouchedNet()
    {
        if(!IsGameReadyForPlay()){
            return;
        }
    }

    private bool IsGameReadyForPlay()
    {
        // Both the global game state and this judge's own flag must allow play. AddPointToTeam
        // clears the flag, so the remaining events of the same rally return early until something
        // sets the flag again.
        return Pr_GameRules.IsGameReadyForPlay() && Pr_JudgeInfo.Pr_JudgeEnabled;
    }

    private void AddPointToTeam(long vrpTeamId)
    {
        // Disabling and pausing happen immediately, before the delay, so collisions that occur
        // during the wait cannot record a second decision.
        Pr_JudgeInfo.Pr_JudgeEnabled = false;
        Pr_GameRules.Pr_GameState = En_GameState.PointPause;
        StartCoroutine(CaroutineAddPointToTeam(vrpTeamId));
    }

    /// <summary>
    /// Skips the ready check and records a NetAfterServe entry at the ball's current position,
    /// which GetJudgeDecision maps to ERROR. It then repeats the steps of AddPointToTeam, taking an
    /// int team id.
    /// </summary>
    public void DebugAddPointToTeam(int vrpTeamId)
    {
        Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(Pr_GameRules.Pr_Ball.transform.position, En_JudgeDecision.NetAfterServe, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
        Pr_JudgeInfo.Pr_JudgeEnabled = false;
        Pr_GameRules.Pr_GameState = En_GameState.PointPause;
        StartCoroutine(CaroutineAddPointToTeam(vrpTeamId));
    }

    private IEnumerator CaroutineAddPointToTeam(long vrpTeamId)
    {
        // Float Random.Range includes both ends, so the point is added between 0.4 and 0.6 seconds
        // after the decision.
        yield return new WaitForSeconds(Random.Range(0.4f, 0.6f));
        Pr_GameRules.Pr_PointsRules.AddPointToTeam(vrpTeamId);
    }

    private void OnEventTeamServedBall(PlayerScript vrpServingPlayer, GameRulesServing vrpRulesServing)
    {
        // Re-arms the check in OnEventBallPassedNet that moves the game from a serving state to
        // Playing.
        Pr_JudgeInfo.Pr_CanCheckNet = true;
    }

    private void OnEventBallPassedNet(Vector3 vrpPosition, BallScript vrpBall)
    {
        if(!IsGameReadyForPlay() || vrpBall.transform.position.y < -10f){
            return;
        }

        // A crossing more than 4.5 from the centre on x counts as passing outside the antenna, and
        // the team that did not touch last gets the point. For example, x = -4.8 gives |x| = 4.8 >
        // 4.5, so the decision is AntennaOutside.
        if(Mathf.Abs(vrpPosition.x) > 4.5f){
            long teamAntenna = Pr_GameRules.GetOtherTeamId(Pr_GameRules.Pr_RulesInfo.Pr_TeamIdLastTouchedBall);
            Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpPosition, En_JudgeDecision.AntennaOutside, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
            AddPointToTeam(teamAntenna);
        } else if(Pr_JudgeInfo.Pr_CanCheckNet){
            // The first in-bounds crossing after a serve switches either serving state to Playing.
            // Later crossings leave the state unchanged.
            if(Pr_GameRules.Pr_GameState == En_GameState.Serving_TeamDown || Pr_GameRules.Pr_GameState == En_GameState.Serving_TeamUp){
                Pr_GameRules.Pr_GameState = En_GameState.Playing;
            }
        }
    }

    private void OnEventBallTouchedAntena(Vector3 vrpPosition, AntennaScript vrpAntena)
    {
        if(!IsGameReadyForPlay()){
            return;
        }
        // The team that touched the ball last is charged with the antenna touch, so its opponent
        // scores.
        long teamAntenna = Pr_GameRules.GetOtherTeamId(Pr_GameRules.Pr_RulesInfo.Pr_TeamIdLastTouchedBall);
        Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpPosition, En_JudgeDecision.Antenna, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
        AddPointToTeam(teamAntenna);
    }

    private bool IsAfterBlock()
    {
        bool ret = false;
        // This reads the most recent touch, while the serve and strike helpers below read
        // Pr_BeforeLastPlayerTouchInfoDistinct.
        if(Pr_GameRules.Pr_Ball.Pr_LastPlayerTouchInfo != null && Pr_GameRules.Pr_Ball.Pr_LastPlayerTouchInfo.Pr_TouchType == En_PlayerTouchType.Block){
            ret = true;
        }
        return ret;
    }

    private bool IsAfterServer()
    {
        PlayerTouchedBallInfo ballTouch = Pr_GameRules.Pr_Ball.Pr_BeforeLastPlayerTouchInfoDistinct;
        return ballTouch != null && ballTouch.Pr_TouchType == En_PlayerTouchType.Serve;
    }

    private bool IsAfterStrike()
    {
        PlayerTouchedBallInfo ballTouch = Pr_GameRules.Pr_Ball.Pr_BeforeLastPlayerTouchInfoDistinct;
        return ballTouch != null && ballTouch.Pr_TouchType == En_PlayerTouchType.Strike;
    }

    private bool IsAfterTrickyStrike()
    {
        bool isTrickyStrike = true;
        PlayerTouchedBallInfo ballTouch = Pr_GameRules.Pr_Ball.Pr_BeforeLastPlayerTouchInfoDistinct;
        // Only a strike whose Pr_IsTrickStrike is true counts; a null touch gives false.
        return ballTouch != null && ballTouch.Pr_TouchType == En_PlayerTouchType.Strike && ballTouch.Pr_IsTrickStrike == isTrickyStrike;
    }

    private void OnEventBallTouchedArena(Vector3 vrpCollidedPosition)
    {
        if(!IsGameReadyForPlay()){
            return;
        }
        Pr_GameRules.Pr_Ball.CompareRealStoredValues(vrpCollidedPosition);
        OnBallCollidedWithGround(vrpCollidedPosition);
        long teamIdTouchedLast = Pr_GameRules.Pr_RulesInfo.Pr_TeamIdLastTouchedBall;
        long teamIdOther = Pr_GameRules.GetOtherTeamId(teamIdTouchedLast);

        // Team up's own half is z >= 0 and team down's own half is z <= 0, so the halves mirror
        // each other. A landing on the receiving half goes through the possibly randomised call,
        // which picks the scorer; the exact test then fills DecisionShouldBe and TeamSufferer when
        // the two disagree. A landing on the hitter's own half always gives the point to the other
        // team and sets TeamWithBallMadeError.
        if(Pr_GameRules.IsTeamIdTeamUp(teamIdTouchedLast)){
            if(vrpCollidedPosition.z < 0f){
                if(IsBallInRangeOfFieldWithPossibleError(vrpCollidedPosition)){
                    Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpCollidedPosition, En_JudgeDecision.Field, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
                    // For example, suppose the randomised call says in but the exact test says
                    // out. The point still goes to the hitter, and the entry records that Out was
                    // correct and that the other team lost the point.
                    if(!IsBallInRangeOfField(vrpCollidedPosition)){
                        Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_DecisionShouldBe = En_JudgeDecision.Out;
                        Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_TeamSufferer = teamIdOther;
                    }
                    AddPointToTeam(teamIdTouchedLast);
                } else {
                    Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpCollidedPosition, En_JudgeDecision.Out, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
                    // This is the opposite mismatch: the ball was called out but was exactly in,
                    // so the hitter is recorded as the team that lost the point.
                    if(IsBallInRangeOfField(vrpCollidedPosition)){
                        Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_DecisionShouldBe = En_JudgeDecision.Field;
                        Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_TeamSufferer = teamIdTouchedLast;
                    }
                    AddPointToTeam(teamIdOther);
                }
            } else { // hit of the other team field
                bool isInRangeOfField = IsBallInRangeOfField(vrpCollidedPosition);
                Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpCollidedPosition, (isInRangeOfField) ? En_JudgeDecision.Field : En_JudgeDecision.Out, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
                Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_TeamWithBallMadeError = true;
                AddPointToTeam(teamIdOther);
            }
        } else { // other team did the hit
            // This mirrors the team up branch, with the receiving half at z > 0.
            if(vrpCollidedPosition.z > 0f){
                if(IsBallInRangeOfFieldWithPossibleError(vrpCollidedPosition)){
                    Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpCollidedPosition, En_JudgeDecision.Field, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
                    if(!IsBallInRangeOfField(vrpCollidedPosition)){
                        Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_DecisionShouldBe = En_JudgeDecision.Out;
                        Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_TeamSufferer = teamIdOther;
                    }
                    AddPointToTeam(teamIdTouchedLast);
                } else {
                    Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpCollidedPosition, En_JudgeDecision.Out, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
                    if(IsBallInRangeOfField(vrpCollidedPosition)){
                        Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_DecisionShouldBe = En_JudgeDecision.Field;
                        Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_TeamSufferer = teamIdTouchedLast;
                    }
                    AddPointToTeam(teamIdOther);
                }
            } else { // hit of the other team field
                bool isInRangeOfField = IsBallInRangeOfField(vrpCollidedPosition);
                Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpCollidedPosition, (isInRangeOfField) ? En_JudgeDecision.Field : En_JudgeDecision.Out, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
                Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_TeamWithBallMadeError = true;
                AddPointToTeam(teamIdOther);
            }
        }
    }

    private bool IsBallInRangeOfField(Vector3 vrpCollidedPosition)
    {
        bool ret = false;
        // The radius is subtracted from both distances, so a ball whose centre lies up to one
        // radius past a line still counts as in. With radius r and half-width W, |x| = W + r gives
        // exactly W and passes.
        float ballRadius = Pr_GameRules.Pr_Ball.Pr_Collider.radius;
        float middleAbsZ = Mathf.Abs(vrpCollidedPosition.z) - ballRadius;
        float middleAbsX = Mathf.Abs(vrpCollidedPosition.x) - ballRadius;
        if(middleAbsZ <= MatchConstants.ARENA_TEAM_FIELD_HEIGHT && middleAbsX <= MatchConstants.ARENA_WIDTH / 2f){
            ret = true;
        }
        return ret;
    }

    public bool IsBallInRangeOfFieldWithPossibleError(Vector3 vrpCollidedPosition)
    {
        if(!JudgeCanMakeErrorDecisions){
            return IsBallInRangeOfField(vrpCollidedPosition);
        }
        bool ret = false;
        // Each call draws new offsets in [-0.2, 0.21] for both limits, and the ball radius is not
        // subtracted. For example, a centre 0.1 past the half-width is called in only when the x
        // offset comes out at least 0.1.
        float middleAbsX = MatchConstants.ARENA_WIDTH / 2f + Random.Range(-0.2f, 0.21f);
        float middleAbsZ = MatchConstants.ARENA_TEAM_FIELD_HEIGHT + Random.Range(-0.2f, 0.21f);
        if(Mathf.Abs(vrpCollidedPosition.z) <= middleAbsZ && Mathf.Abs(vrpCollidedPosition.x) <= middleAbsX){
            ret = true;
        }
        return ret;
    }

    private void OnEventBallTouchedStadium(Vector3 vrpCollidedPosition)
    {
        if(!IsGameReadyForPlay()){
            return;
        }
        // A stadium hit inside the field bounds is judged as an arena landing, which repeats the
        // ready check. Otherwise the ball is out and the team that did not touch last scores.
        if(IsBallInRangeOfField(vrpCollidedPosition)){
            OnEventBallTouchedArena(vrpCollidedPosition);
            return;
        }
        Pr_GameRules.Pr_Ball.CompareRealStoredValues(vrpCollidedPosition);
        OnBallCollidedWithGround(vrpCollidedPosition);
        Pr_JudgeInfo.Pr_LastJudgeDecisiion = new GameRulesJudgeEntry(vrpCollidedPosition, En_JudgeDecision.Out, IsAfterBlock(), Pr_GameRules.Pr_Ball, IsAfterServer(), IsAfterStrike(), IsAfterTrickyStrike());
        long teamColidedStadiumId = Pr_GameRules.GetOtherTeamId(Pr_GameRules.Pr_RulesInfo.Pr_TeamIdLastTouchedBall);
        AddPointToTeam(teamColidedStadiumId);
    }

    private void OnBallCollidedWithGround(Vector3 vrpCollidedPosition)
    {
    }

    /// <summary>
    /// Classifies a stored entry into a point type. vrpUseAfterChallenge selects DecisionShouldBe
    /// instead of DecisionMade. Pr_AfterTrickyAttack and the sufferer are not read here.
    /// </summary>
    public static En_JudgeDecisionPointType GetJudgeDecision(GameRulesJudgeEntry vrpLastJudgeDecision, bool vrpUseAfterChallenge)
    {
        En_JudgeDecisionPointType retVal = En_JudgeDecisionPointType.JUDGE_DECISION_NONE;
        En_JudgeDecision decSet = vrpLastJudgeDecision.Pr_DecisionMade;
        if (vrpUseAfterChallenge)
        {
            decSet = vrpLastJudgeDecision.Pr_DecisionShouldBe;
        }

        bool afterBlockInfo = vrpLastJudgeDecision.Pr_AfterBlock;
        bool afterServe = vrpLastJudgeDecision.Pr_AfterServe;
        bool afterAttack = vrpLastJudgeDecision.Pr_AfterAttack;
        bool teamMadeError = vrpLastJudgeDecision.Pr_TeamWithBallMadeError;

        switch (decSet)
        {
            case En_JudgeDecision.PlayerError:
                retVal = En_JudgeDecisionPointType.JUDGE_DECISION_ERROR;
                break;
            // If the error and block flags are equal (both true or both false), the result is
            // FIELD. A block without the error flag gives BLOCK_FIELD. The error flag without a
            // block gives FIELD after a serve or attack and ERROR otherwise. For example, a
            // landing on the hitter's own half after a block sets both flags, so the result is
            // FIELD.
            case En_JudgeDecision.Field:
                //if both team made error, ball goes on the other team field
                if (teamMadeError == afterBlockInfo)
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_FIELD;
                }
                else if (afterBlockInfo)
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_FIELD;
                }
                else if (afterServe || afterAttack)
                {
                    if (teamMadeError)
                    {
                        retVal = En_JudgeDecisionPointType.JUDGE_DECISION_FIELD;
                    }
                    else
                    {
                        retVal = En_JudgeDecisionPointType.JUDGE_DECISION_ERROR;
                    }
                }
                else
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_ERROR;
                }
                break;
            // The checks run in order: BLOCK_OUT after a block, otherwise ERROR if the team with
            // the ball erred, otherwise OUT.
            case En_JudgeDecision.Out:
                if (afterBlockInfo)
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_OUT;
                }
                else if (teamMadeError)
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_ERROR;
                }
                else
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_OUT;
                }
                break;
            case En_JudgeDecision.Antenna:
                if (afterBlockInfo)
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_ANTENNA;
                }
                else
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_ANTENNA;
                }
                break;
            // Passing outside the antenna after a block is reported as BLOCK_OUT rather than as an
            // antenna type.
            case En_JudgeDecision.AntennaOutside:
                if (afterBlockInfo)
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_OUT;
                }
                else
                {
                    retVal = En_JudgeDecisionPointType.JUDGE_DECISION_ANTENNA;
                }
                break;
            // Any decision not listed above, such as NetAfterServe, maps to ERROR.
            default:
                retVal = En_JudgeDecisionPointType.JUDGE_DECISION_ERROR;
                break;
        }
        return retVal;
    }
}
