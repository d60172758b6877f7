/*
 * Runs the coach time-out ("trainer time") flow for a match by reacting to published game events.
 * A request only sets a team's waiting flag in the shared CoachTimeInfo. The time-out itself
 * starts when the next motivation-talk-ready event arrives, or when a resumed game is found
 * waiting at the player's serve. It then moves both teams' on-court players to the bullpen, spends
 * the time-out and shows the popup; once the talk finishes it boosts TeamDown's players and sends
 * play back to the stadium. The opponent's requests are rolled after each scored point from the
 * streak and the score. Init must run before any handled event is published, and Dispose removes
 * the subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CameraUtils;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Legacy.GameScene;
using Legacy.TeamsAndContenders;
using Rules;
using Saveable;
using UnityEngine;
using Match.InGameEvents;

namespace Coach
{
public class GameRulesCoachTimeController : IGameRules, IDisposable
{
    #region Properties
    #region Properties IGameRules
    /// <summary>
    /// After Init this is the instance read from the saved game's CoachTimeInfo, so flags and
    /// counters changed here are the ones held there.
    /// </summary>
    public GameRulesCoachTimeInfo CoachTimeInfo { get; set; }
    public GameRules Pr_GameRules { get; internal set; }
    public bool IsMultiplayer { get; private set; }
    #endregion //Properties inherited from IGameRules
    #endregion //Properties

    /// <summary>
    /// Receives the popup delay coroutine, which is enqueued as an IEnumerator instead of being run
    /// directly.
    /// </summary>
    private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;

    #region Variables
    /// <summary>
    /// Arrival counts at the bullpen for the current time-out; both go back to zero once every
    /// on-court player of both teams has arrived.
    /// </summary>
    private int vrcPlayersTeamUpGotToTargetPoint = 0;
    private int vrcPlayersTeamDownGotToTargetPoint = 0;
    /// <summary>
    /// Both thresholds are computed once by InitInternal from the set length at that moment and are
    /// not recomputed later.
    /// </summary>
    private int vrcExtraChancePointThresohold = 0;
    private int vrcLastTrainerTimePointThresohold = 0;
    /// <summary>
    /// True after a set ends without ending the match; copied into DontResetAfterSetChanged on
    /// boosted players and cleared when a time-out finishes.
    /// </summary>
    private bool vrcSetFinished = false;
    #endregion //Varibales


    /// <summary>
    /// The default info object here is replaced by the saved one once Init sets it. Handlers are
    /// wired here, before Init; they read Pr_GameRules, so Init must run before any of these events
    /// is published.
    /// </summary>
    public GameRulesCoachTimeController(CoreMainThreadActionsQueue coreMainThreadActionsQueue)
    {
        _coreMainThreadActionsQueue = coreMainThreadActionsQueue;

        // A new instance has no value here yet, so this always creates the default info with two
        // time-outs per team until Init replaces it.
        if (CoachTimeInfo == null)
        {
            CoachTimeInfo = new GameRulesCoachTimeInfo();
        }

        // Registers the methods marked with CoreRegisterEventHandler below.
        RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
    }

    #region Public methods
    public void Init(GameRules vrpGameRules, bool vrpIsMultiplayer)
    {
        IsMultiplayer = vrpIsMultiplayer;
        Pr_GameRules = vrpGameRules;
        // Taking the saved instance keeps time-outs left, streaks and pending requests across a
        // resumed match.
        CoachTimeInfo = Pr_GameRules.SavedGame.Value.CoachTimeInfo;

        // The thresholds read Pr_GameRules, so this must follow the assignment above.
        InitInternal();
    }

    /// <summary>
    /// The player's (TeamDown's) time-outs left and the maximum, with the given separator between
    /// them, e.g. "2 / 2".
    /// </summary>
    public string TimeLeftText(string textColor)
    {
        return CoachTimeInfo.TeamDownCoachTimesLeft + " " + textColor + " " + CoachTimeInfo.MaxTrainerTimesPerTeam;
    }
    #endregion

    #region Private methods
    private void InitInternal()
    {
        vrcExtraChancePointThresohold = CalculateExtraChanceThresholdPoint();
        vrcLastTrainerTimePointThresohold = CalculateLastTrainerTimeChanceThresoholdPoint();
    }


    /// <summary>
    /// Sets the TrainerTime state, zooms the camera to the bullpen, announces the talking team and
    /// then sends all on-court players there.
    /// </summary>
    private void OnTrainerTimeStarted()
    {
        Pr_GameRules.GameState = GameState.TrainerTime;
        Vector3 vrlTargetPosition = BullpenHelper.BullpenPosition;

        CoreGameEventsManager.Publish(this, new ZoomTargetEvent(vrlTargetPosition, 1.0f, 4.0f));

        // TeamUp is announced only when IsWaitingTeamUp is set; in every other case, including
        // neither flag being set, TeamDown is announced.
        TeamScript vrlTeamToTalk = CoachTimeInfo.IsWaitingTeamUp == false ? Pr_GameRules.TeamDown : Pr_GameRules.TeamUp;
        CoreGameEventsManager.Publish(this, new TeamTrainerTimeStartedEvent(vrlTeamToTalk));

        MoveTeamsToBullpen();
    }

    private void MoveTeamsToBullpen()
    {
        MoveTeamUpToBullpen();
        MoveTeamDownToBullpen();
    }
    private void MoveTeamUpToBullpen()
    {
        // The first argument selects TeamUp's side; one position is returned per on-court player,
        // and position i is paired with player i.
        List<Vector3> vrlListPositions = BullpenHelper.GetRandomPlayersPositionOnBullpen(true, Pr_GameRules.TeamUp.CurrentlyPlayingPlayers.Length);
        for (int i = 0; i < vrlListPositions.Count; i++)
        {
            ContenderScript vrlPlayer = Pr_GameRules.TeamUp.CurrentlyPlayingPlayers[i];
            Vector3 vrlPosition = vrlListPositions[i];

            // Each player gets its own subscription, and the handler removes it on arrival so
            // repeated time-outs do not stack handlers.
            vrlPlayer.Movement.OnPlayerGotToPosition += OnPlayerFromTeamUpGotToPosition;
            vrlPlayer.Movement.MoveContenderToPosition(vrlPosition, ContenderMovementType.Normal, false, false);
        }
    }

    private void MoveTeamDownToBullpen()
    {
        List<Vector3> vrlListPositions = BullpenHelper.GetRandomPlayersPositionOnBullpen(false, Pr_GameRules.TeamUp.CurrentlyPlayingPlayers.Length);
        for (int i = 0; i < vrlListPositions.Count; i++)
        {
            ContenderScript vrlPlayer = Pr_GameRules.TeamDown.CurrentlyPlayingPlayers[i];
            Vector3 vrlPosition = vrlListPositions[i];

            vrlPlayer.Movement.OnPlayerGotToPosition += OnPlayerFromTeamDownGotToPosition;
            vrlPlayer.Movement.MoveContenderToPosition(vrlPosition, ContenderMovementType.Normal, false, false);
        }
    }

    /// <summary>
    /// Called once per arriving TeamUp player; the shared finish step runs only after every player
    /// of both teams has arrived.
    /// </summary>
    private void OnPlayerFromTeamUpGotToPosition(ContenderScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        vrpPlayer.Movement.OnPlayerGotToPosition -= OnPlayerFromTeamUpGotToPosition;
        vrcPlayersTeamUpGotToTargetPoint++;

        // Whichever team's last player arrives triggers this; e.g. with 6 players on each side,
        // the twelfth arrival, from either team, passes the check.
        if (vrcPlayersTeamUpGotToTargetPoint == Pr_GameRules.TeamUp.CurrentlyPlayingPlayers.Length &&
            vrcPlayersTeamDownGotToTargetPoint == Pr_GameRules.TeamDown.CurrentlyPlayingPlayers.Length)
        {
            // Must run before the waiting flags are cleared, because UpdateTrainerTimeLeft reads
            // them to know which team spends the time-out.
            UpdateTrainerTimeLeft();

            CoachTimeInfo.IsWaitingTeamUp = false;
            CoachTimeInfo.IsWaitingTeamDown = false;

            // Reset so the next time-out counts arrivals from zero.
            vrcPlayersTeamUpGotToTargetPoint = 0;
            vrcPlayersTeamDownGotToTargetPoint = 0;
            
            ShowTrainerTimePopup(0.5f);
        }
    }

    /// <summary>
    /// Mirror of the TeamUp handler; both test the same combined condition, so arrival order
    /// between teams does not matter.
    /// </summary>
    private void OnPlayerFromTeamDownGotToPosition(ContenderScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        vrpPlayer.Movement.OnPlayerGotToPosition -= OnPlayerFromTeamDownGotToPosition;
        vrcPlayersTeamDownGotToTargetPoint++;

        if (vrcPlayersTeamUpGotToTargetPoint == Pr_GameRules.TeamUp.CurrentlyPlayingPlayers.Length &&
            vrcPlayersTeamDownGotToTargetPoint == Pr_GameRules.TeamDown.CurrentlyPlayingPlayers.Length)
        {
            UpdateTrainerTimeLeft();

            CoachTimeInfo.IsWaitingTeamUp = false;
            CoachTimeInfo.IsWaitingTeamDown = false;

            vrcPlayersTeamUpGotToTargetPoint = 0;
            vrcPlayersTeamDownGotToTargetPoint = 0;

            ShowTrainerTimePopup(0.5f);
        }
    }

    /// <summary>
    /// Waits vrpDelay seconds of game time before returning play to the stadium.
    /// </summary>
    private IEnumerator MovePlayersToStadiumDelay(float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);

        MovePlayersToStadium();
    }

    /// <summary>
    /// Switches the camera back to following the ball and always announces TeamUp as ready for the
    /// next play.
    /// </summary>
    public void MovePlayersToStadium()
    {
        CoreGameEventsManager.Publish(this, new SetCameraStateEvent(CameraState.FollowBall));
        CoreGameEventsManager.Publish(this, new TeamReadyForNextPlayEvent(Pr_GameRules.TeamUp));
    }

    private void ShowTrainerTimePopup(float vrpDelay)
    {

        _coreMainThreadActionsQueue.Enqueue(ShowTrainerTimePopupDelay(vrpDelay));
    }

    private IEnumerator ShowTrainerTimePopupDelay(float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);

        // The popup is shown by publishing CoachTimeManager.ShowEvent once the delay has passed.
        CoreGameEventsManager.Publish(this, new CoachTimeManager.ShowEvent());
    }

    /// <summary>
    /// Clears pending requests and both streaks, and gives both teams back the maximum number of
    /// time-outs.
    /// </summary>
    private void ResetTrainerTime()
    {
        CoachTimeInfo.IsWaitingTeamUp = false;
        CoachTimeInfo.IsWaitingTeamDown = false;
        CoachTimeInfo.ResetScoredPointsSequence();

        CoachTimeInfo.ResetTrainerTimes();
    }

    /// <summary>
    /// True only when the player's team is in its own serving state, has a time-out pending, has no
    /// serve in progress and stands on serving positions; any one failing returns false.
    /// </summary>
    private bool CheckStartingTrainerTimeFromResume()
    {
        int vrlPlayerTeamId = Pr_GameRules.SavedGame.Value.PlayerTeamId;
        bool vrlIsPlayerTeamUp = Pr_GameRules.GetTeam(vrlPlayerTeamId).IsTeamUp;

        bool vrlIsServingState = Pr_GameRules.GameState == (vrlIsPlayerTeamUp == false ? GameState.Serving_TeamDown : GameState.Serving_TeamUp);
        bool vrlIsWaitingForTrainerTime = vrlIsPlayerTeamUp == false ? CoachTimeInfo.IsWaitingTeamDown : CoachTimeInfo.IsWaitingTeamUp;
        bool vrlIsServeDone = vrlIsPlayerTeamUp == false ? Pr_GameRules.TeamDown.GamePlayController.Serve.IsWorkingAndInProgress == false : Pr_GameRules.TeamUp.GamePlayController.Serve.IsWorkingAndInProgress == false;
        
        bool vrlPlayerOnServingPositions = vrlIsPlayerTeamUp == false ? Pr_GameRules.TeamDown.ServePositions.IsTeamOnServingPositions : Pr_GameRules.TeamUp.ServePositions.IsTeamOnServingPositions;

        if (vrlIsServingState == false || vrlIsWaitingForTrainerTime == false || vrlIsServeDone == false || vrlPlayerOnServingPositions == false)
            return false;

        return true;
    }

    /// <summary>
    /// Spends one time-out for each team whose waiting flag is set, never going below zero; e.g. 1
    /// left becomes 0, and 0 stays 0.
    /// </summary>
    private void UpdateTrainerTimeLeft()
    {
        if (CoachTimeInfo.IsWaitingTeamDown)
        {
            CoachTimeInfo.TeamDownCoachTimesLeft = Mathf.Max(CoachTimeInfo.TeamDownCoachTimesLeft - 1, 0);
        }
        if (CoachTimeInfo.IsWaitingTeamUp)
        {
            CoachTimeInfo.TeamUpCoachTimesLeft = Mathf.Max(CoachTimeInfo.TeamUpCoachTimesLeft - 1, 0);
        }
    }
    /// <summary>
    /// For each entry, finds the TeamDown on-court player with that ContenderId; entries with no
    /// match are skipped. A percent that maps to a zero boost length leaves the player unchanged,
    /// e.g. 10% in a 12-point set gives floor(0.4) = 0.
    /// </summary>
    public void MotivatePlayers(List<PlayerCoachTimeInfo> vrpTrainerTimeMotivationInfoList)
    {
        ContenderScript[] vrlCurrentlyPlayingPlayers = Pr_GameRules.TeamDown.CurrentlyPlayingPlayers;

        for (int i = 0; i < vrpTrainerTimeMotivationInfoList.Count; i++)
        {
            PlayerCoachTimeInfo vrlInfo = vrpTrainerTimeMotivationInfoList[i];

            ContenderScript vrlPlayerScript = vrlCurrentlyPlayingPlayers.FirstOrDefault(x => x.ContenderInfo.Id == vrlInfo.ContenderId);

            if (vrlPlayerScript != null)
            {
                int vrlBoostLength = GetBoostLengthByPercent(vrlInfo.Percent);

                if (vrlBoostLength != 0)
                {
                    vrlPlayerScript.Strength.BoostLength = vrlBoostLength;
                    vrlPlayerScript.Strength.IsMotivated = true;
                    // Keeps the boost through the set change when this time-out follows a finished
                    // set.
                    vrlPlayerScript.Strength.DontResetAfterSetChanged = vrcSetFinished;
                }
            }
        }
    }
    /// <summary>
    /// Maps a boost length to a percent of the set's maximum boost, which is 4, 6 or 8 for 12-, 18-
    /// and 25-point sets and halved in a tie-break. E.g. a 25-point tie-break gives a maximum of 4,
    /// so boost 3 gives 75 and boost 5 is capped at 100.
    /// </summary>
    public float GetPercentFromBoostLength(int vrpBoost)
    {
        float vrlPercent = 0.0f;
        int vrlMaxBoostForSet = 0;
        int vrlPointsInSet = Pr_GameRules.PointRules.PointsInfo.MaxPointsInSet;

        bool vrlIsIsTieBreak = Pr_GameRules.PointRules.IsTieBreak();

        switch (vrlPointsInSet)
        {
            case 12:
                vrlMaxBoostForSet = 4;
                break;
            case 18:
                vrlMaxBoostForSet = 6;
                break;
            case 25:
                vrlMaxBoostForSet = 8;
                break;
        }

        if (vrlIsIsTieBreak)
        {
            vrlMaxBoostForSet = vrlMaxBoostForSet / 2;
        }

        vrlPercent = ((float)vrpBoost / vrlMaxBoostForSet) * 100;
        vrlPercent = Mathf.Min(vrlPercent, 100);

        return vrlPercent;
    }

    public int GetBoostLengthByPercent(float vrpPercent)
    {
        int vrlBoostLength = 0;
        int vrlMaxBoostForSet = 0;
        int vrlPointsInSet = Pr_GameRules.PointRules.PointsInfo.MaxPointsInSet;
        bool vrlIsIsTieBreak = Pr_GameRules.PointRules.IsTieBreak();

        switch (vrlPointsInSet)
        {
            case 12:
                vrlMaxBoostForSet = 4;
                break;
            case 18:
                vrlMaxBoostForSet = 6;
                break;
            case 25:
                vrlMaxBoostForSet = 8;
                break;
        }

        
        // Floors before the tie-break halving, and a positive length never drops below 1 there;
        // e.g. 18-point set at 70% gives floor(4.2) = 4, halved to 2, while a length of 1 stays 1.
        // Set lengths other than 12, 18 or 25 give a maximum of 0 and so a length of 0.
        vrlBoostLength = Mathf.FloorToInt(vrpPercent * vrlMaxBoostForSet / 100);
        if (vrlIsIsTieBreak && vrlBoostLength > 0)
        {
            vrlBoostLength = Mathf.Max(vrlBoostLength / 2, 1);
        }

        return vrlBoostLength;
    }

    /// <summary>
    /// Boosts are applied with the current vrcSetFinished before it is cleared, then play returns
    /// to the stadium.
    /// </summary>
    [CoreRegisterEventHandler(typeof(TeamTrainerTimeFinishedEvent), false)]
    private void OnTeamTrainerTimeFinished(object sender, EventArgs arg)
    {
        MotivatePlayers((arg as TeamTrainerTimeFinishedEvent).TrainerTimeMotivationInfoList);
        vrcSetFinished = false;
        MovePlayersToStadium();
    }

    /// <summary>
    /// Only records a pending time-out for the player's team; ignored while the other team has one
    /// pending or when none are left. The time-out starts later, from the motivation-talk-ready or
    /// resume handler.
    /// </summary>
    [CoreRegisterEventHandler(typeof(PlayerRequestTrainerTimeEvent), false)]
    private void OnPlayerRequestTrainerTime(object sender, EventArgs arg)
    {
        int vrlPlayerTeamId = Pr_GameRules.SavedGame.Value.PlayerTeamId;
        bool vrlIsPlayerTeamUp = Pr_GameRules.GetTeam(vrlPlayerTeamId).IsTeamUp;

        if (vrlIsPlayerTeamUp)
        {
            if (CoachTimeInfo.IsWaitingTeamDown)
                return;

            if (CoachTimeInfo.TeamUpCoachTimesLeft == 0)
                return;

            CoachTimeInfo.IsWaitingTeamUp = true;
        }
        else
        {
            if (CoachTimeInfo.IsWaitingTeamUp)
                return;

            if (CoachTimeInfo.TeamDownCoachTimesLeft == 0)
                return;

            CoachTimeInfo.IsWaitingTeamDown = true;
        }
    }

    /// <summary>
    /// On resume with a time-out pending at the player's serve, TeamDown's serve is reset and every
    /// on-court player's arrow is removed before the time-out starts.
    /// </summary>
    [CoreRegisterEventHandler(typeof(GameResumedEvent), false)]
    private void OnGameIsResumed(object sender, EventArgs arg)
    {
        if (CheckStartingTrainerTimeFromResume() == true)
        {
            Pr_GameRules.TeamDown.GamePlayController.Serve.Reset();

            foreach (ContenderScript vrlPlayer in Pr_GameRules.TeamDown.CurrentlyPlayingPlayers)
            {
                vrlPlayer.ContenderArrowDrawer.DestroyArrow();
            }
            foreach (ContenderScript vrlPlayer in Pr_GameRules.TeamUp.CurrentlyPlayingPlayers)
            {
                vrlPlayer.ContenderArrowDrawer.DestroyArrow();
            }

            OnTrainerTimeStarted();
        }
    }

    /// <summary>
    /// With either team waiting, the time-out starts and the ready event is not forwarded;
    /// otherwise the sending team is passed on as ready for the next play.
    /// </summary>
    [CoreRegisterEventHandler(typeof(TeamReadyForNextPlayAfterMotivationTalkEvent), false)]
    private void OnTeamReadyForNextPlayAfterMotivationTalk(object sender, EventArgs arg)
    {
        TeamScript vrpSender = (arg as TeamReadyForNextPlayAfterMotivationTalkEvent).Team;
        if (CoachTimeInfo.IsWaitingTeamUp == true || CoachTimeInfo.IsWaitingTeamDown == true)
        {
            OnTrainerTimeStarted();
            return;
        }

        CoreGameEventsManager.Publish(this, new TeamReadyForNextPlayEvent(vrpSender));
    }

    /// <summary>
    /// A finished set restores both teams' time-outs and clears streaks; vrcSetFinished is set only
    /// when the match continues.
    /// </summary>
    [CoreRegisterEventHandler(typeof(TeamScoredSetEvent), false)]
    private void OnTeamScoredSet(object sender, EventArgs arg)
    {
        ResetTrainerTime();

        if (Pr_GameRules.PointRules.CheckMatchShouldEnd() == false)
        {
            vrcSetFinished = true;
        }
    }
    [CoreRegisterEventHandler(typeof(TeamWonMatchEvent), false)]
    private void OnTeamWonMatch(object sender, EventArgs arg)
    {
        ResetTrainerTime();
    }

    /// <summary>
    /// An upcoming motivation dialog cancels any pending time-out and both streaks.
    /// </summary>
    [CoreRegisterEventHandler(typeof(TeamMotivationDialogWillShowEvent), false)]
    private void OnTeamMotivationDialogWillShow(object sender, EventArgs arg)
    {
        CoachTimeInfo.IsWaitingTeamUp = false;
        CoachTimeInfo.IsWaitingTeamDown = false;

        CoachTimeInfo.ResetScoredPointsSequence();
    }

    /// <summary>
    /// After each point, streaks are updated, the opponent's chance is computed, and when the
    /// opponent has nothing pending, Random.value, which lies in 0 to 1, is rolled against it. A
    /// chance of 0 skips the roll.
    /// </summary>
    [CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent), false)]
    private void OnTeamScoredPointUpdated(object sender, EventArgs arg)
    {
        GameRulesPoints vrpPoints = (arg as TeamScoredPointUpdateEvent).Points;
        CheckScoredPointSequence(vrpPoints);
        float vrlAIChance = CalculateAITeamTrainerTimeChance(vrpPoints);

        int vrlPlayerTeamId = Pr_GameRules.SavedGame.Value.PlayerTeamId;
        bool vrlIsOppenentTeamUp = Pr_GameRules.GetOtherTeam(vrlPlayerTeamId).IsTeamUp;
        bool vrlIsWaitingForTrainerTime = vrlIsOppenentTeamUp == false ? CoachTimeInfo.IsWaitingTeamUp : CoachTimeInfo.IsWaitingTeamDown;


        if (vrlAIChance != 0 && vrlIsWaitingForTrainerTime == false)
        {
            float vrlRandomValue = UnityEngine.Random.value;

            if (vrlRandomValue <= vrlAIChance)
            {
                // On a hit, only the opponent's flag ends up set; the player's team's flag is
                // cleared, dropping any request it had pending.
                CoachTimeInfo.IsWaitingTeamUp = (vrlIsOppenentTeamUp == true ? true : false);
                CoachTimeInfo.IsWaitingTeamDown = (vrlIsOppenentTeamUp == false ? true : false);
            }
        }
    }

    /// <summary>
    /// A streak grows only when the same team scored this point and the previous one; any change of
    /// scorer zeroes both. E.g. TeamUp scoring three in a row goes 0, 1, 2.
    /// </summary>
    private void CheckScoredPointSequence(GameRulesPoints vrpPoints)
    {
        int vrlPreviousTeamId = vrpPoints.PointsInfo.TeamScoredPointBeforeCurrent;
        int vrlTeamIdScoredLastPoint = vrpPoints.PointsInfo.LastScoredPointTeamId;

        if (vrlPreviousTeamId == vrlTeamIdScoredLastPoint)
        {
            TeamScript vrlTeamScoredLast = Pr_GameRules.GetTeam(vrlPreviousTeamId);

            CoachTimeInfo.TeamDownScoredPointSequence += (vrlTeamScoredLast.IsTeamUp == false ? 1 : 0);
            CoachTimeInfo.TeamUpScoredPointSequence += (vrlTeamScoredLast.IsTeamUp == true ? 1 : 0);
        }
        else
        {
            CoachTimeInfo.ResetScoredPointsSequence();
        }
    }

    /// <summary>
    /// Returns 0 when the opponent has no time-outs left. Each later rule that applies replaces the
    /// earlier result instead of adding to it, and each is clamped to 0..1.
    /// </summary>
    private float CalculateAITeamTrainerTimeChance(GameRulesPoints vrpPoints)
    {
        float vrlResult = 0.0f;
        int vrlPlayerTeamId = Pr_GameRules.SavedGame.Value.PlayerTeamId;
        bool vrlIsOppenentTeamUp = Pr_GameRules.GetOtherTeam(vrlPlayerTeamId).IsTeamUp;
        int vrlCoachTimesLeftForTeam = vrlIsOppenentTeamUp == false ? CoachTimeInfo.TeamDownCoachTimesLeft : CoachTimeInfo.TeamUpCoachTimesLeft;
        
        if (vrlCoachTimesLeftForTeam == 0)
        {
            return vrlResult;
        }

        // This is the streak of the team other than the opponent, i.e. the run the opponent is
        // suffering.
        int vrlOpponentTeamTrainerTimeSequence = vrlIsOppenentTeamUp == false ? CoachTimeInfo.TeamUpScoredPointSequence : CoachTimeInfo.TeamDownScoredPointSequence;

        int vrlPointTeamDown = vrpPoints.PointsInfo.TeamDownPoints;
        int vrlPointTeamUp = vrpPoints.PointsInfo.TeamUpPoints;
        int vrlMaxPoints = Pr_GameRules.PointRules.IsTieBreak() == false ? vrpPoints.PointsInfo.MaxPointsInSet : vrpPoints.PointsInfo.MaxPointsInTieBreak;

        int vrlBiggestPoint = Math.Max(vrlPointTeamDown, vrlPointTeamUp);

        // Past half the set the chance is (streak - 1) * 0.05; e.g. 25-point set, leading score 13
        // > 12, streak 3 gives 0.1.
        if (vrlBiggestPoint > vrlMaxPoints / 2)
        {
            vrlResult = Mathf.Min(((vrlOpponentTeamTrainerTimeSequence - 1f) * 0.05f), 1);
            vrlResult = Mathf.Max(vrlResult, 0);
        }

        List<MotivationTalkPointInfo> vrlRandomPointsInfo = Pr_GameRules.MotivationTalk.MotivationTalkInfo.AvailableBreakOnPoints;

        if (vrlRandomPointsInfo.Count > 0)
        {
            // Uses the second break point when there are at least two, otherwise the first.
            int vrlRandomPoint = vrlRandomPointsInfo.Count <= 1 ? vrlRandomPointsInfo[0].Point : vrlRandomPointsInfo[1].Point;

            if (vrlBiggestPoint > vrlRandomPoint)
            {
                vrlResult = Mathf.Min(((vrlOpponentTeamTrainerTimeSequence - 1f) * 0.1f), 1);
                vrlResult = Mathf.Max(vrlResult, 0);
            }

            // The halving is integer division; e.g. max 25 and a first break point of 8 give 25 -
            // 4 = 21, so a score of 22 with streak 2 and 2 time-outs left gives 2 * 0.15 * 2 =
            // 0.6.
            if (vrlBiggestPoint > vrlMaxPoints - vrlRandomPointsInfo[0].Point / 2)
            {
                vrlResult = Mathf.Min(((vrlOpponentTeamTrainerTimeSequence) * 0.15f * vrlCoachTimesLeftForTeam), 1);
                vrlResult = Mathf.Max(vrlResult, 0);
            }
        }

        return vrlResult;
    }

    /// <summary>
    /// Max points minus 20% rounded up; e.g. 25 gives 25 - 5 = 20, and 18 gives 18 - ceil(3.6) =
    /// 14.
    /// </summary>
    private int CalculateExtraChanceThresholdPoint()
    {
        int vrlMaxPoints = Pr_GameRules.PointRules.PointsInfo.MaxPointsInSet;
        bool vrlIsTieBreak = Pr_GameRules.PointRules.IsTieBreak();

        if (vrlIsTieBreak == true)
        {
            vrlMaxPoints = Pr_GameRules.PointRules.PointsInfo.MaxPointsInTieBreak;
        }

        return vrlMaxPoints - (int)Mathf.Ceil(vrlMaxPoints * 0.2f);
    }

    /// <summary>
    /// 2 plus 8, 12 or 16 for 12-, 18- and 25-point sets, half that in a tie-break; e.g. 25 points
    /// outside a tie-break gives 18. Any other set length gives 2.
    /// </summary>
    private int CalculateLastTrainerTimeChanceThresoholdPoint()
    {
        int vrlMaxPoints = Pr_GameRules.PointRules.PointsInfo.MaxPointsInSet;
        bool vrlIsTieBreak = Pr_GameRules.PointRules.IsTieBreak();
        int vrlLastAvailablePoint = 2;

        switch (vrlMaxPoints)
        {
            case 12:
                if (vrlIsTieBreak == true)
                    vrlLastAvailablePoint += 4;
                else
                    vrlLastAvailablePoint += 8;
                break;
            case 18:
                if (vrlIsTieBreak == true)
                    vrlLastAvailablePoint += 6;
                else
                    vrlLastAvailablePoint += 12;
                break;
            case 25:
                if (vrlIsTieBreak  == true)
                    vrlLastAvailablePoint += 8;
                else
                    vrlLastAvailablePoint += 16;
                break;
        }

        return vrlLastAvailablePoint;
    }
    #endregion //Private methods

    #region dispose
    /// <summary>
    /// The finalizer also unsubscribes by calling Dispose.
    /// </summary>
    ~GameRulesCoachTimeController()
    {
        this.Dispose();
    }

    /// <summary>
    /// Removes the handlers registered in the constructor; after this, published events no longer
    /// reach this instance.
    /// </summary>
    public void Dispose()
    {
        RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
    }
    #endregion
}
}
