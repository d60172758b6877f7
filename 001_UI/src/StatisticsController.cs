/*
 * Keeps per-player volleyball statistics by listening to match events. Touches, serves and block
 * starts raise attempt counters as they happen. Each scored point is classified from the judge's
 * last decision and credited either as a win or as an opponent error. Every touch of the current
 * rally is logged in vrcListActions, and point scoring reads that log backwards to find each
 * team's last toucher, so the log must still hold the rally when the scored-point event arrives.
 * The log is emptied only when a team is ready for the next play, and achievements are raised only
 * when the scoring team is the team down.
 */
using System.Collections.Generic;

using UnityEngine;

public class StatisticsController : EventsBase
{


    /// <summary>
    /// When true, the attempt handlers also write a debug log line naming the player.
    /// </summary>
    private bool                showDebug = false;
    /// <summary>
    /// Set back to -1 whenever a team is ready for the next play.
    /// </summary>
    private int                 vrcLastScoredStatsTeamId;
    /// <summary>
    /// Touches of the current rally in arrival order, newest last, which
    /// GetLastPlayerInfoTouchedBallFromTeam relies on when it scans backwards.
    /// </summary>
    private List<PlayerTouchedBallInfo>
                                vrcListActions;

    #region Properties

    /// <summary>
    /// Ball found in the scene at Start; it supplies the last toucher independently of the rally
    /// log.
    /// </summary>
    private BallScript vrcBall
    {
        get;
        set;
    }

    #endregion

    #region Private

    /// <summary>
    /// Subscribes the handlers and finds the ball; vrcBall and vrcListActions are set only here, so
    /// the handlers that use them depend on this having run first.
    /// </summary>
    private void Start()
    {
        Pr_EventsManager.Ev_TeamScoredPointUpdated += OnEventTeamScoredPointUpdated;
        Pr_EventsManager.Ev_TeamServedBall += OnTeamServedBall;
        Pr_EventsManager.Ev_PlayerTouchedBall += OnPlayerTouchedBall;
        Pr_EventsManager.Ev_TeamStartedBlock += OnTeamStartedBlock;
        Pr_EventsManager.Ev_TeamReadyForNextPlay += OnTeamReadyForNextPlay;
        vrcBall = FindObjectOfType<BallScript>();
        // The capacity of 60 only pre-sizes the list; longer rallies still grow it.
        vrcListActions = new List<PlayerTouchedBallInfo>(60);
    }

    /// <summary>
    /// Ends the rally bookkeeping: the touch log is emptied so the next point cannot credit touches
    /// from this one, and the last-score action markers of the ball's last toucher are set back to
    /// NONE.
    /// </summary>
    private void OnTeamReadyForNextPlay(TeamScript vrpSender)
    {

        vrcListActions.Clear();

        // The last toucher comes from the ball, not from the log, so clearing the log first does
        // not lose it; the null check covers a ball with no recorded toucher.
        PlayerScript PlayerTouched = GetLastPlayerTouchedBall();
        if (PlayerTouched != null)
        {
            PlayerTouched.Pr_Stats.Pr_LastScoreActionAttempt = En_LastScoreStatsAction.NONE;
            PlayerTouched.Pr_Stats.Pr_LastScoreActionWin = En_LastScoreStatsAction.NONE;
        }
        vrcLastScoredStatsTeamId         = -1;
    }

    #endregion

    #region Events
    /// <summary>
    /// Every player taking part in the block gets one block attempt whether or not the block wins;
    /// block wins are added in the scored-point handler.
    /// </summary>
    private void OnTeamStartedBlock(int vrpTeamId, TeamPlayBlockController vrpSender)
    {
        foreach (PlayerScript Player in vrpSender.Pr_PlayersInBlock)
        {
            if (showDebug)
                Debug.Log("STATS - potencjalny blok " + Player.TextUi.DisplayText);
            Player.Pr_Stats.AddBlockAttempt(1);
        }
    }

    /// <summary>
    /// Logs every touch for later point classification. Only Strike touches count an attack attempt
    /// here, which is why the scored-point handler adds an attempt alongside the win for other
    /// touch types.
    /// </summary>
    private void OnPlayerTouchedBall(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender)
    {
        vrcListActions.Add(vrpInfo);
        if (vrpInfo.Pr_TouchType == En_PlayerTouchType.Strike)
        {
            vrpSender.Pr_Stats.AddAttackAttempt(1);
        }
    }

    /// <summary>
    /// One serve attempt per serve; the matching serve win is added only when a later point is
    /// classified as won by that serve.
    /// </summary>
    private void OnTeamServedBall(PlayerScript vrpServingPlayer, GameRulesServing vrpRulesServing)
    {
        vrpServingPlayer.Pr_Stats.AddServeAttempt(1);
        if (showDebug)
            Debug.Log("STATS - próba zagrywki w drużynie przeciwnika " + vrpServingPlayer.TextUi.DisplayText);
    }

    private void OnTemScorePointChanged(GameRulesPoints vrpGameRulesPoints)
    {
    }

    /// <summary>
    /// Sums serve wins over all players of the team down, giving 0 when its player array is null.
    /// It runs after the current ace has been added, so the total includes it: earlier totals of 2
    /// and 1 plus this ace return 4.
    /// </summary>
    private int GetAcesCountForTeamDown(GameRules vrpGameRules)
    {
        TeamScript TeamDown = vrpGameRules.Pr_TeamDown;
        PlayerScript[] Players = TeamDown.Players;
        int AcesCount = 0;

        if (Players != null)
        {
            foreach (PlayerScript Player in Players)
                AcesCount += Player.Pr_Stats.GetServeWinAll();
        }

        return AcesCount;
    }

    /// <summary>
    /// Classifies the point just scored and credits it. The judge's last decision gives the point
    /// type plus flags for whether it followed a serve, an attack or a tricky attack, and StatsTeam
    /// is the team credited with the point. The scoring team's last logged touch receives wins, and
    /// the other team's last logged touch receives opponent errors. Either touch may be null when
    /// that team did not touch the ball this rally, and then that branch records nothing. Point
    /// types not handled below add no statistics.
    /// </summary>
    private void OnEventTeamScoredPointUpdated(GameRulesPoints vrpSender)
    {
        En_JudgeDecisionPointType PointType = GameRulesJudge.GetJudgeDecision(vrpSender.Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_LastJudgeDecisiion, true);
        bool AfterAttack = vrpSender.Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_AfterAttack;
        bool AfterServe = vrpSender.Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_AfterServe;
        bool AfterTrickyAttack = vrpSender.Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_LastJudgeDecisiion.Pr_AfterTrickyAttack;
        long StatsTeam = vrpSender.Pr_PointsInfo.Pr_TeamIdLastScoredPoint;
        // Achievements are sent only when the scoring team is the team down.
        bool StatsTeamIsMy = (StatsTeam == vrpSender.Pr_GameRules.Pr_TeamDown.TeamID);
        En_DifficultyLevel CurrentDifficultyLevel = vrpSender.Pr_GameRules.Pr_RulesInfo.Pr_MatchDifficulty;
        // The game save manager is looked up in the scene on every scored point, only to read the
        // competition type for achievements.
        En_TeamCompetitionType CurrentCompetitionType = FindObjectOfType<GameSaveManager>().Pr_CurrentGameSaveInfo.Pr_CompetitionType;

        // Both lookups scan the rally log from the newest touch: for a log of A1, A2, B1, scoring
        // team A resolves to A2 and the other team to B1.
        PlayerTouchedBallInfo Team_LastPlayerTouchedBallInfo    = GetLastPlayerInfoTouchedBallFromTeam(StatsTeam);
        PlayerTouchedBallInfo Team_OtherLastPlayerTouchedBallInfo = GetLastPlayerInfoTouchedBallFromTeam(vrpSender.Pr_GameRules.GetOtherTeamId(StatsTeam));

        // Outright winning point: the credit follows the touch type of the scoring team's last
        // toucher.
        if (PointType == En_JudgeDecisionPointType.JUDGE_DECISION_WINPOINT)
        {
            if (Team_LastPlayerTouchedBallInfo != null)
            {
                // A serve that wins outright becomes a serve win, and for the team down an
                // achievement is sent carrying the team's running ace total.
                if (Team_LastPlayerTouchedBallInfo.Pr_TouchType == En_PlayerTouchType.Serve)
                {
                    // Ace
                    Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddServeWin(1);

                    if (StatsTeamIsMy)
                    {
                        AchievementInfo AchInfo = AchievementInfo.CreateServeAce(CurrentCompetitionType, CurrentDifficultyLevel, GetAcesCountForTeamDown(
                            vrpSender.Pr_GameRules));
                        AchievementsManager.AchievementEvent(AchInfo);
                    }

                }
                else if (Team_LastPlayerTouchedBallInfo.Pr_TouchType == En_PlayerTouchType.Strike)
                {
                    // Winpoint
                    Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                    if (StatsTeamIsMy)
                    {
                        AchievementInfo AchInfo = AchievementInfo.CreateStrikePoint(CurrentCompetitionType, CurrentDifficultyLevel);
                        AchievementsManager.AchievementEvent(AchInfo);
                    }
                }
                else
                {
                    // Touches other than serve and strike had no attempt counted when they
                    // happened, so an attempt is added together with the win to give it a matching
                    // attempt.
                    Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackAttempt(1);
                    Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                }
            }
        }
        else if (PointType == En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_FIELD)
        {
            // Blok

            if (Team_LastPlayerTouchedBallInfo != null)
            {
                // The scoring team's last toucher is treated as the blocker, and the achievement
                // records whether the blocked attack was a tricky one.
                Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddBlockWin(1);

                if (StatsTeamIsMy)
                {
                    AchievementInfo AchInfo = AchievementInfo.CreateBlock(CurrentCompetitionType, AfterTrickyAttack, CurrentDifficultyLevel);
                    AchievementsManager.AchievementEvent(AchInfo);
                }
            }

        }
        else if (PointType == En_JudgeDecisionPointType.JUDGE_DECISION_ERROR)
        {
            // Opponent's fault: credit depends on the other team's touch count at its last touch
            // and on whether that touch was a serve. Any count other than 0 or 1, or a serve,
            // records an opponent error on the other team's last toucher.
            if (Team_OtherLastPlayerTouchedBallInfo != null)
            {
                // With a team touch count of 0 and no serve, the scoring team's last toucher is
                // credited by its own touch type, as for a winning point but with no achievement.
                if (Team_OtherLastPlayerTouchedBallInfo.Pr_TeamTouchCount == 0 && (Team_OtherLastPlayerTouchedBallInfo.Pr_TouchType != En_PlayerTouchType.Serve))
                {
                    // Obrona

                    if (Team_LastPlayerTouchedBallInfo != null)
                    {
                        if (Team_LastPlayerTouchedBallInfo.Pr_TouchType == En_PlayerTouchType.Serve)
                        {
                            Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddServeWin(1);
                        }
                        else if (Team_LastPlayerTouchedBallInfo.Pr_TouchType == En_PlayerTouchType.Strike)
                        {
                            Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                        }
                        else
                        {
                            Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackAttempt(1);
                            Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                        }
                    }

                }
                else if (Team_OtherLastPlayerTouchedBallInfo.Pr_TeamTouchCount == 1 && (Team_OtherLastPlayerTouchedBallInfo.Pr_TouchType != En_PlayerTouchType.Serve))
                {
                    // Atak

                    if (Team_LastPlayerTouchedBallInfo != null)
                    {
                        // With a count of 1 and no serve, the judge flags decide: after a serve
                        // the scoring team's last toucher gets a serve win, and after an attack an
                        // attack win. With neither flag set, the other team's last toucher gets an
                        // opponent error.
                        if (AfterServe)
                        {
                            Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddServeWin(1);
                        }
                        else if (AfterAttack)
                        {
                            Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                        }
                        else
                        {
                            Team_OtherLastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddOpponentError(1);
                        }
                    }

                }
                else
                {
                    // Rezerwa
                    Team_OtherLastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddOpponentError(1);
                }
            }
        }
        else if (PointType == En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_OUT)
        {
            // Ball blocked out: only a strike by the scoring team's last toucher earns an attack
            // win, and other touch types record nothing.
            if (Team_LastPlayerTouchedBallInfo != null)
            {
                if (Team_LastPlayerTouchedBallInfo.Pr_TouchType == En_PlayerTouchType.Strike)
                {
                    // Obrona
                    Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                }
            }

        }
        else if (PointType == En_JudgeDecisionPointType.JUDGE_DECISION_OUT)
        {
            if (Team_OtherLastPlayerTouchedBallInfo != null)
            {
                // Ball out: a non-serve touch at team touch count 1 follows the same flag rules as
                // the error case, and every other case, serves included, is an opponent error on
                // the other team's last toucher.
                if (Team_OtherLastPlayerTouchedBallInfo.Pr_TeamTouchCount == 1 && (Team_OtherLastPlayerTouchedBallInfo.Pr_TouchType != En_PlayerTouchType.Serve))
                {
                    // Atak

                    if (Team_LastPlayerTouchedBallInfo != null)
                    {
                        if (AfterServe)
                        {
                            Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddServeWin(1);
                        }
                        else if (AfterAttack)
                        {
                            Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                        }
                        else
                        {
                            Team_OtherLastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddOpponentError(1);
                        }
                    }
                }
                else
                {
                    // Rezerwa

                    Team_OtherLastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddOpponentError(1);
                }
            }
        }
        else if (PointType == En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_ANTENNA)
        {
            // Obrona

            if (Team_LastPlayerTouchedBallInfo != null)
            {
                // Blocked into the antenna: a strike earns an attack win, and any other touch type
                // gets an attempt plus a win, since no attempt was counted when it happened.
                if (Team_LastPlayerTouchedBallInfo.Pr_TouchType == En_PlayerTouchType.Strike)
                {
                    // Obrona
                    Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                }
                else
                {
                    Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackAttempt(1);
                    Team_LastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddAttackWin(1);
                }
            }
        }
        else if (PointType == En_JudgeDecisionPointType.JUDGE_DECISION_ANTENNA)
        {
            // Error

            if (Team_OtherLastPlayerTouchedBallInfo != null)
            {
                // An antenna hit records an opponent error on the other team's last toucher.
                Team_OtherLastPlayerTouchedBallInfo.Pr_PlayerTouched.Pr_Stats.AddOpponentError(1);
            }


        }
    }

    private void OnTeamScorePoint(int vrpCurrentPoints, GameRulesPoints vrpSender)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Scans the rally log from newest to oldest and returns the first touch by a player of the
    /// given team. It returns null when that team has no touch in the log, as for the receiving
    /// side of an ace.
    /// </summary>
    private PlayerTouchedBallInfo GetLastPlayerInfoTouchedBallFromTeam(long vrpTeamId)
    {
        for (int i = vrcListActions.Count - 1; i >= 0; --i)
        {
            PlayerTouchedBallInfo Info = vrcListActions[i];

            if (Info.Pr_PlayerTouched.Pr_TeamId == vrpTeamId)
                return Info;
        }
        return null;
    }

    /// <summary>
    /// Pobiera ostatniego gracza, który dotknął piłki
    /// </summary>
    private PlayerScript GetLastPlayerTouchedBall()
    {
        // Reads the ball directly, so the result does not depend on the rally log being filled.
        return vrcBall.Pr_LastPlayerTouchedBall;
    }

    /// <summary>
    /// Pobiera ostatni typ dotknięcia piłki
    /// </summary>
    private En_PlayerTouchType GetLastTouchType()
    {
        return vrcBall.Pr_LastPlayerTouchInfo.Pr_TouchType;
    }

    #endregion


}
