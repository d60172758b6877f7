using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Handles coach timeouts: the player's own requests, the computer opponent's chance to call one
/// during a scoring run, moving both teams to the bench, and applying motivation boosts afterwards.
/// </summary>
public class GameRulesCoachTimeController : EventsBase, I_GameRules
{
    #region Editor inspector variables
    public CoachTimeManager CoachTimePopupManager = null;
    #endregion //Editor inspector variables

    #region Properties
    #region Properties I_GameRules
    public GameRulesCoachTimeInfo Pr_CoachTimeInfo { get; set; }
    public GameRules Pr_GameRules { get; internal set; }
    #endregion //Properties inherited from I_GameRules

    public CameraOperatorScript Pr_CameraOperatorScript { get; internal set; }
    #endregion //Properties

    #region Variables
    private int vrcPlayersTeamUpGotToTargetPoint = 0;
    private int vrcPlayersTeamDownGotToTargetPoint = 0;
    private int vrcExtraChancePointThresohold = 0;
    private int vrcLastTrainerTimePointThresohold = 0;
    private bool vrcSetFinished = false;
    #endregion //Varibales


    #region Public methods
    /// <summary>
    /// Must run before the first timeout. Thresholds depend on the points rules at this moment, so
    /// they are not recomputed if the set later turns into a tie-break.
    /// </summary>
    public void OnInit(GameRules vrpGameRules)
    {
        Pr_GameRules = vrpGameRules;
        Pr_CoachTimeInfo = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_TrainerTimeInfo;

        InitInternal();
    }
    #endregion

    #region Private methods
    private void InitInternal()
    {
        vrcExtraChancePointThresohold = CalculateExtraChanceThresholdPoint();
        vrcLastTrainerTimePointThresohold = CalculateLastTrainerTimeChanceThresoholdPoint();
    }

    #region MonoBehaviour methods
    /// <summary>
    /// Awake runs before OnInit, so the default info object here is replaced by the saved one once
    /// OnInit sets it.
    /// </summary>
    private void Awake()
    {
        Pr_CameraOperatorScript = FindObjectOfType<CameraOperatorScript>();

        if (Pr_CoachTimeInfo == null)
        {
            Pr_CoachTimeInfo = new GameRulesCoachTimeInfo();
        }
    }

    private void Start()
    {
        Pr_EventsManager.Ev_GameRequestTrainerTime += OnPlayerRequestTrainerTime;
        Pr_EventsManager.Ev_TeamReadyForNextPlayAfterMotivationTalk += OnTeamReadyForNextPlayAfterMotivationTalk;
        Pr_EventsManager.Ev_GameIsResumed += OnGameIsResumed;
        Pr_EventsManager.Ev_TeamMotivationDialogWillShow += OnTeamMotivationDialogWillShow;
        Pr_EventsManager.Ev_TeamWonMatch += OnTeamWonMatch;
        Pr_EventsManager.Ev_TeamScoredSet += OnTeamScoredSet;
        Pr_EventsManager.Ev_TeamScoredPointUpdated += OnTeamScoredPointUpdated;
        Pr_EventsManager.Ev_TeamTrainerTimeFinished += OnTeamTrainerTimeFinished;
    }
    #endregion //MonoBehaviour methods

    /// <summary>
    /// The team that talks is Up when Up is waiting and Down otherwise. If neither flag is set,
    /// Down is chosen.
    /// </summary>
    private void OnTrainerTimeStarted()
    {
        Pr_GameRules.Pr_GameState = En_GameState.TrainerTime;
        Vector3 vrlTargetPosition = BullpenHelper.GetBullpenPosition();

        Pr_CameraOperatorScript.ZoomTarget(vrlTargetPosition, 1.0f, 4.0f);

        // IsWaitingTeamUp has to be read here, before the arrival handlers clear both waiting
        // flags.
        TeamScript vrlTeamToTalk = Pr_CoachTimeInfo.IsWaitingTeamUp == false ? Pr_GameRules.Pr_TeamDown : Pr_GameRules.Pr_TeamUp;
        Pr_EventsManager.InvokeEvent(En_EventsNames.TeamTrainerTimeStarted, null, vrlTeamToTalk);

        MoveTeamsToBullpen();
    }

    private void MoveTeamsToBullpen()
    {
        MoveTeamUpToBullpen();
        MoveTeamDownToBullpen();
    }
    private void MoveTeamUpToBullpen()
    {
        List<Vector3> vrlListPositions = BullpenHelper.GetRandomPlayersPositionOnBullpen(true, Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers.Length);
        for (int i = 0; i < vrlListPositions.Count; i++)
        {
            PlayerScript vrlPlayer = Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers[i];
            Vector3 vrlPosition = vrlListPositions[i];

            vrlPlayer.Pr_Movement.Ev_OnPlayerGotToPosition += OnPlayerFromTeamUpGotToPosition;
            vrlPlayer.Pr_Movement.MovePlayerToPosition(vrlPosition, En_PlayerMovementType.NORMAL, false, false);
        }
    }

    private void MoveTeamDownToBullpen()
    {
        // The count comes from TeamUp, so the loop assumes both teams field the same number of
        // players; otherwise indexing TeamDown can go out of range.
        List<Vector3> vrlListPositions = BullpenHelper.GetRandomPlayersPositionOnBullpen(false, Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers.Length);
        for (int i = 0; i < vrlListPositions.Count; i++)
        {
            PlayerScript vrlPlayer = Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers[i];
            Vector3 vrlPosition = vrlListPositions[i];

            vrlPlayer.Pr_Movement.Ev_OnPlayerGotToPosition += OnPlayerFromTeamDownGotToPosition;
            vrlPlayer.Pr_Movement.MovePlayerToPosition(vrlPosition, En_PlayerMovementType.NORMAL, false, false);
        }
    }

    /// <summary>
    /// Each player unsubscribes on arrival, so a later timeout's subscription is not doubled. The
    /// popup opens only once every player of both teams has arrived. The canceled flag is ignored,
    /// so a canceled move still counts as arrived.
    /// </summary>
    private void OnPlayerFromTeamUpGotToPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnPlayerFromTeamUpGotToPosition;
        vrcPlayersTeamUpGotToTargetPoint++;

        if (vrcPlayersTeamUpGotToTargetPoint == Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers.Length &&
            vrcPlayersTeamDownGotToTargetPoint == Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers.Length)
        {
            // The count is used up on arrival, not on request, and this must happen before the
            // waiting flags are cleared, because the flags choose which team loses one.
            UpdateTrainerTimeLeft();

            Pr_CoachTimeInfo.IsWaitingTeamUp = false;
            Pr_CoachTimeInfo.IsWaitingTeamDown = false;

            // Counters are reset so the next timeout starts counting arrivals from zero.
            vrcPlayersTeamUpGotToTargetPoint = 0;
            vrcPlayersTeamDownGotToTargetPoint = 0;
            
            ShowTrainerTimePopup(0.5f);
        }
    }

    /// <summary>
    /// Mirror of the TeamUp handler; whichever team's last player arrives second triggers the
    /// popup.
    /// </summary>
    private void OnPlayerFromTeamDownGotToPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnPlayerFromTeamDownGotToPosition;
        vrcPlayersTeamDownGotToTargetPoint++;

        if (vrcPlayersTeamUpGotToTargetPoint == Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers.Length &&
            vrcPlayersTeamDownGotToTargetPoint == Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers.Length)
        {
            UpdateTrainerTimeLeft();

            Pr_CoachTimeInfo.IsWaitingTeamUp = false;
            Pr_CoachTimeInfo.IsWaitingTeamDown = false;

            vrcPlayersTeamUpGotToTargetPoint = 0;
            vrcPlayersTeamDownGotToTargetPoint = 0;

            ShowTrainerTimePopup(0.5f);
        }
    }

    private IEnumerator MovePlayersToStadiumDelay(float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);

        MovePlayersToStadium();
    }

    public void MovePlayersToStadium()
    {
        Pr_CameraOperatorScript.Pr_CameraState = En_CameraState.FOLLOW_BALL;
        InvokeEvent(En_EventsNames.TeamReadyForNextPlay, null, Pr_GameRules.Pr_TeamUp);
    }

    private void ShowTrainerTimePopup(float vrpDelay)
    {

        StartCoroutine(ShowTrainerTimePopupDelay(vrpDelay));
    }

    private IEnumerator ShowTrainerTimePopupDelay(float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);

        CoachTimePopupManager.Show();
    }

    private void ResetTrainerTime()
    {
        Pr_CoachTimeInfo.IsWaitingTeamUp = false;
        Pr_CoachTimeInfo.IsWaitingTeamDown = false;
        Pr_CoachTimeInfo.ResetScoredPointsSequence();

        Pr_CoachTimeInfo.ResetTrainerTimes();
    }

    /// <summary>
    /// A timeout begins on resume only if the player's team is in its serving state, has a pending
    /// request, has no serve in progress and stands on serving positions.
    /// </summary>
    private bool CheckStartingTrainerTimeFromResume()
    {
        long vrlPlayerTeamId = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId;
        bool vrlIsPlayerTeamUp = Pr_GameRules.GetTeamViaId(vrlPlayerTeamId).IsTeamUp;

        bool vrlIsServingState = Pr_GameRules.Pr_GameState == (vrlIsPlayerTeamUp == false ? En_GameState.Serving_TeamDown : En_GameState.Serving_TeamUp);
        bool vrlIsWaitingForTrainerTime = vrlIsPlayerTeamUp == false ? Pr_CoachTimeInfo.IsWaitingTeamDown : Pr_CoachTimeInfo.IsWaitingTeamUp;
        bool vrlIsServeDone = vrlIsPlayerTeamUp == false ? Pr_GameRules.Pr_TeamDown.GamePlayController.Serve.IsWorkingAndInProgress() == false : Pr_GameRules.Pr_TeamUp.GamePlayController.Serve.IsWorkingAndInProgress() == false;
        
        bool vrlPlayerOnServingPositions = vrlIsPlayerTeamUp == false ? Pr_GameRules.Pr_TeamDown.Pr_ServePositions.Pr_IsTeamOnServingPositions : Pr_GameRules.Pr_TeamUp.Pr_ServePositions.Pr_IsTeamOnServingPositions;

        if (vrlIsServingState == false || vrlIsWaitingForTrainerTime == false || vrlIsServeDone == false || vrlPlayerOnServingPositions == false)
            return false;

        return true;
    }

    /// <summary>
    /// Only the waiting team loses a timeout. The count is clamped at 0, so it never goes negative.
    /// </summary>
    private void UpdateTrainerTimeLeft()
    {
        if (Pr_CoachTimeInfo.IsWaitingTeamDown)
        {
            Pr_CoachTimeInfo.TeamDownCoachTimesLeft = Mathf.Max(Pr_CoachTimeInfo.TeamDownCoachTimesLeft - 1, 0);
        }
        if (Pr_CoachTimeInfo.IsWaitingTeamUp)
        {
            Pr_CoachTimeInfo.TeamUpCoachTimesLeft = Mathf.Max(Pr_CoachTimeInfo.TeamUpCoachTimesLeft - 1, 0);
        }
    }
    /// <summary>
    /// Only TeamDown's current players are searched, so boosts reach only that team. Entries with
    /// no matching player, or a boost that rounds down to 0, are skipped.
    /// </summary>
    public void MotivatePlayers(List<PlayerCoachTimeInfo> vrpTrainerTimeMotivationInfoList)
    {
        PlayerScript[] vrlCurrentlyPlayingPlayers = Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers;

        for (int i = 0; i < vrpTrainerTimeMotivationInfoList.Count; i++)
        {
            PlayerCoachTimeInfo vrlInfo = vrpTrainerTimeMotivationInfoList[i];

            PlayerScript vrlPlayerScript = vrlCurrentlyPlayingPlayers.FirstOrDefault(x => x.Pr_PlayerInfo.Pr_PlayerId == vrlInfo.Pr_PlayerId);

            if (vrlPlayerScript != null)
            {
                int vrlBoostLength = GetBoostLengthByPercent(vrlInfo.Pr_Percent);

                if (vrlBoostLength != 0)
                {
                    vrlPlayerScript.Pr_Strength.SetBoostLength(vrlBoostLength);
                    vrlPlayerScript.Pr_Strength.Pr_IsMotivated = true;
                    // A timeout taken between sets marks the boost to survive the set change.
                    vrlPlayerScript.Pr_Strength.Pr_DontResetAfterSetChanged = vrcSetFinished;
                }
            }
        }
    }
    /// <summary>
    /// Inverse of GetBoostLengthByPercent, but it halves the maximum first. For example, 25 points
    /// in a tie-break gives a max of 4, so a boost of 2 is 50%. Any other set length leaves the max
    /// at 0 and divides by zero.
    /// </summary>
    public float GetPercentFromBoostLength(int vrpBoost)
    {
        float vrlPercent = 0.0f;
        int vrlMaxBoostForSet = 0;
        int vrlPointsInSet = Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_MaxPointsInSet;

        bool vrlIsIsTieBreak = Pr_GameRules.Pr_PointsRules.IsTieBreak();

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

    /// <summary>
    /// Percent of the set maximum, floored and then halved in a tie-break but never below 1. For
    /// example, 25 points at 60% gives floor(4.8) = 4, which becomes 2 in a tie-break. Unlisted set
    /// lengths always give 0.
    /// </summary>
    public int GetBoostLengthByPercent(float vrpPercent)
    {
        int vrlBoostLength = 0;
        int vrlMaxBoostForSet = 0;
        int vrlPointsInSet = Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_MaxPointsInSet;
        bool vrlIsIsTieBreak = Pr_GameRules.Pr_PointsRules.IsTieBreak();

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

        
        vrlBoostLength = Mathf.FloorToInt(vrpPercent * vrlMaxBoostForSet / 100);
        if (vrlIsIsTieBreak && vrlBoostLength > 0)
        {
            vrlBoostLength = Mathf.Max(vrlBoostLength / 2, 1);
        }

        return vrlBoostLength;
    }

    /// <summary>
    /// Boosts must be applied while vrcSetFinished still describes the break just taken; the flag
    /// is cleared afterwards.
    /// </summary>
    private void OnTeamTrainerTimeFinished(List<PlayerCoachTimeInfo> vrpTrainerTimeMotivationInfoList)
    {
        MotivatePlayers(vrpTrainerTimeMotivationInfoList);
        vrcSetFinished = false;
        MovePlayersToStadium();
    }

    /// <summary>
    /// A request is ignored while the other side already has a timeout pending or when the player's
    /// team has none left. It is only queued here and starts when the motivation-talk flow ends.
    /// </summary>
    private void OnPlayerRequestTrainerTime()
    {
        long vrlPlayerTeamId = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId;
        bool vrlIsPlayerTeamUp = Pr_GameRules.GetTeamViaId(vrlPlayerTeamId).IsTeamUp;

        if (vrlIsPlayerTeamUp)
        {
            if (Pr_CoachTimeInfo.IsWaitingTeamDown)
                return;

            if (Pr_CoachTimeInfo.TeamUpCoachTimesLeft == 0)
                return;

            Pr_CoachTimeInfo.IsWaitingTeamUp = true;
        }
        else
        {
            if (Pr_CoachTimeInfo.IsWaitingTeamUp)
                return;

            if (Pr_CoachTimeInfo.TeamDownCoachTimesLeft == 0)
                return;

            Pr_CoachTimeInfo.IsWaitingTeamDown = true;
        }
    }

    /// <summary>
    /// Before the timeout starts on resume, the pending serve and both teams' aiming arrows are
    /// cleared.
    /// </summary>
    private void OnGameIsResumed()
    {
        if (CheckStartingTrainerTimeFromResume() == true)
        {
            Pr_GameRules.Pr_TeamDown.GamePlayController.Serve.Reset();

            foreach (PlayerScript vrlPlayer in Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers)
            {
                vrlPlayer.Pr_ArrowDrawer.DestroyArrow();
            }
            foreach (PlayerScript vrlPlayer in Pr_GameRules.Pr_TeamUp.Pr_CurrentlyPlayingPlayers)
            {
                vrlPlayer.Pr_ArrowDrawer.DestroyArrow();
            }

            OnTrainerTimeStarted();
        }
    }

    private void OnTeamReadyForNextPlayAfterMotivationTalk(TeamScript vrpSender)
    {
        if (Pr_CoachTimeInfo.IsWaitingTeamUp == true || Pr_CoachTimeInfo.IsWaitingTeamDown == true)
        {
            OnTrainerTimeStarted();
            return;
        }

        InvokeEvent(En_EventsNames.TeamReadyForNextPlay, null, vrpSender);
    }

    /// <summary>
    /// Timeouts are restored at each set end. The flag is set only when the match continues, so
    /// boosts given during this break carry into the next set.
    /// </summary>
    private void OnTeamScoredSet(GameRulesPoints vrpPoints)
    {
        ResetTrainerTime();

        if (Pr_GameRules.Pr_PointsRules.CheckMatchShouldEnd() == false)
        {
            vrcSetFinished = true;
        }
    }
    private void OnTeamWonMatch(GameRulesPoints vrpGameRulesPoints)
    {
        ResetTrainerTime();
    }

    /// <summary>
    /// The motivation dialog takes the place of any pending timeout and breaks the current scoring
    /// runs.
    /// </summary>
    private void OnTeamMotivationDialogWillShow()
    {
        Pr_CoachTimeInfo.IsWaitingTeamUp = false;
        Pr_CoachTimeInfo.IsWaitingTeamDown = false;

        Pr_CoachTimeInfo.ResetScoredPointsSequence();
    }

    /// <summary>
    /// The run is updated first, because the chance is computed from it. The computer opponent
    /// rolls only when it has no timeout pending. On a hit, its side's flag is set and the player's
    /// pending flag is cleared.
    /// </summary>
    private void OnTeamScoredPointUpdated(GameRulesPoints vrpPoints)
    {
        CheckScoredPointSequence(vrpPoints);
        float vrlAIChance = CalculateAITeamTrainerTimeChance(vrpPoints);

        long vrlPlayerTeamId = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId;
        bool vrlIsOppenentTeamUp = Pr_GameRules.GetOtherTeamViaId(vrlPlayerTeamId).IsTeamUp;
        bool vrlIsWaitingForTrainerTime = vrlIsOppenentTeamUp == false ? Pr_CoachTimeInfo.IsWaitingTeamUp : Pr_CoachTimeInfo.IsWaitingTeamDown;


        if (vrlAIChance != 0 && vrlIsWaitingForTrainerTime == false)
        {
            float vrlRandomValue = UnityEngine.Random.value;

            if (vrlRandomValue <= vrlAIChance)
            {
                Pr_CoachTimeInfo.IsWaitingTeamUp = (vrlIsOppenentTeamUp == true ? true : false);
                Pr_CoachTimeInfo.IsWaitingTeamDown = (vrlIsOppenentTeamUp == false ? true : false);
            }
        }
    }

    /// <summary>
    /// A run counts consecutive points after the first. Two in a row by one team gives 1; a change
    /// of scorer resets both runs to 0.
    /// </summary>
    private void CheckScoredPointSequence(GameRulesPoints vrpPoints)
    {
        long vrlPreviousTeamId = vrpPoints.Pr_PointsInfo.Pr_TeamScoredPointBeforeCurrent;
        long vrlTeamIdScoredLastPoint = vrpPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint;

        if (vrlPreviousTeamId == vrlTeamIdScoredLastPoint)
        {
            TeamScript vrlTeamScoredLast = Pr_GameRules.GetTeamViaId(vrlPreviousTeamId);

            Pr_CoachTimeInfo.TeamDownScoredPointSequence += (vrlTeamScoredLast.IsTeamUp == false ? 1 : 0);
            Pr_CoachTimeInfo.TeamUpScoredPointSequence += (vrlTeamScoredLast.IsTeamUp == true ? 1 : 0);
        }
        else
        {
            Pr_CoachTimeInfo.ResetScoredPointsSequence();
        }
    }

    /// <summary>
    /// The chance rises with the player's run in three stages, each replacing the last. Past half
    /// the set it is 5% per point after the first. Past the second break point it is 10%. Near the
    /// set's end it is 15% per run point times the timeouts left. For example, a run of 3 with 2
    /// left gives 90%. It is always between 0 and 1, and 0 with no timeouts left.
    /// </summary>
    private float CalculateAITeamTrainerTimeChance(GameRulesPoints vrpPoints)
    {
        float vrlResult = 0.0f;
        long vrlPlayerTeamId = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId;
        bool vrlIsOppenentTeamUp = Pr_GameRules.GetOtherTeamViaId(vrlPlayerTeamId).IsTeamUp;
        int vrlCoachTimesLeftForTeam = vrlIsOppenentTeamUp == false ? Pr_CoachTimeInfo.TeamDownCoachTimesLeft : Pr_CoachTimeInfo.TeamUpCoachTimesLeft;
        
        if (vrlCoachTimesLeftForTeam == 0)
        {
            return vrlResult;
        }

        int vrlOpponentTeamTrainerTimeSequence = vrlIsOppenentTeamUp == false ? Pr_CoachTimeInfo.TeamUpScoredPointSequence : Pr_CoachTimeInfo.TeamDownScoredPointSequence;

        int vrlPointTeamDown = vrpPoints.Pr_PointsInfo.Pr_PointsTeamDown;
        int vrlPointTeamUp = vrpPoints.Pr_PointsInfo.Pr_PointsTeamUp;
        int vrlMaxPoints = Pr_GameRules.Pr_PointsRules.IsTieBreak() == false ? vrpPoints.Pr_PointsInfo.Pr_MaxPointsInSet : vrpPoints.Pr_PointsInfo.Pr_MaxPointsInTieBreak;

        int vrlBiggestPoint = Math.Max(vrlPointTeamDown, vrlPointTeamUp);

        if (vrlBiggestPoint > vrlMaxPoints / 2)
        {
            vrlResult = Mathf.Min(((vrlOpponentTeamTrainerTimeSequence - 1f) * 0.05f), 1);
            vrlResult = Mathf.Max(vrlResult, 0);
        }

        List<MotivationTalkPointInfo> vrlRandomPointsInfo = Pr_GameRules.Pr_MotivationTalk.Pr_MotivationTalkInfo.Pr_AvailableBreakOnPoints;

        if (vrlRandomPointsInfo.Count > 0)
        {
            // The second break point is used when there are two or more; otherwise the only one is
            // used.
            int vrlRandomPoint = vrlRandomPointsInfo.Count <= 1 ? vrlRandomPointsInfo[0].Pr_Point : vrlRandomPointsInfo[1].Pr_Point;

            if (vrlBiggestPoint > vrlRandomPoint)
            {
                vrlResult = Mathf.Min(((vrlOpponentTeamTrainerTimeSequence - 1f) * 0.1f), 1);
                vrlResult = Mathf.Max(vrlResult, 0);
            }

            // Integer division binds first, so this is max minus half the first break point. For
            // example, 25 - 8/2 gives 21.
            if (vrlBiggestPoint > vrlMaxPoints - vrlRandomPointsInfo[0].Pr_Point / 2)
            {
                vrlResult = Mathf.Min(((vrlOpponentTeamTrainerTimeSequence) * 0.15f * vrlCoachTimesLeftForTeam), 1);
                vrlResult = Mathf.Max(vrlResult, 0);
            }
        }

        return vrlResult;
    }

    /// <summary>
    /// The last 20% of the set, rounded up. For example, 25 gives 25 - 5 = 20, and a tie-break of
    /// 15 gives 12.
    /// </summary>
    private int CalculateExtraChanceThresholdPoint()
    {
        int vrlMaxPoints = Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_MaxPointsInSet;
        bool vrlIsTieBreak = Pr_GameRules.Pr_PointsRules.IsTieBreak();

        if (vrlIsTieBreak == true)
        {
            vrlMaxPoints = Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_MaxPointsInTieBreak;
        }

        return vrlMaxPoints - (int)Mathf.Ceil(vrlMaxPoints * 0.2f);
    }

    /// <summary>
    /// 2 plus two thirds of the set, halved in a tie-break. For example, 25 gives 18, or 10 in a
    /// tie-break. Unlisted lengths give 2.
    /// </summary>
    private int CalculateLastTrainerTimeChanceThresoholdPoint()
    {
        int vrlMaxPoints = Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_MaxPointsInSet;
        bool vrlIsTieBreak = Pr_GameRules.Pr_PointsRules.IsTieBreak();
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
}
