/*
 * Builds the current tournament stage's timetable as a vertical list of day blocks and can scroll
 * it to the block holding a given match. Awake picks up the teams manager and the tournament
 * manager passed through scene parameters. Init then loads the stage's matches sorted by date and
 * match id, groups consecutive runs into day blocks, and records each block's match count. Those
 * counts let ScrollToDay map a match's list index to its block child. Match rows subscribe to
 * Ev_MatchesReload, so ReloadTableData lets callers refresh the scores of given matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimeTableManager : MonoBehaviour {
    /// <summary>
    /// Carries the saved matches whose rows should redraw their scores.
    /// </summary>
    public delegate void OnEventMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload);
    public event OnEventMatchesReload Ev_MatchesReload;

    public GameObject DayRowPrefab;
    public GameObject TableContent;

    /// <summary>
    /// Public, but overwritten from the live RectTransforms in Init and ScrollToDay.
    /// </summary>
    public float ScrollRectHeight;
    public float ContentHeight;
    public RectTransform TableTransform;
    public ScrollRect ScrollRect;

    public TournamentManager Pr_TournamentManager {
        get;
        internal set;
    }

    public TeamsDataManager Pr_Teams {
        get;
        internal set;
    }

    public TimeTableColorSet ColorSet;

    private RectTransform vrcScrollRectTransform;
    /// <summary>
    /// All matches of the current stage sorted by date, then match id; each day block takes a
    /// consecutive run of it.
    /// </summary>
    private List<TournamentMatchDay> vrcAllMatchesList;
    /// <summary>
    /// Match count of each day block in creation order; its running sums give each block's first
    /// index in vrcAllMatchesList.
    /// </summary>
    private List<int> vrcMatchesPerDay;

    private void Awake() {
        Pr_Teams = GameObject.FindObjectOfType<TeamsDataManager>();
        if (SceneLoader.HasParams()) {
            Pr_TournamentManager = SceneLoader.GetParams("keyTournamentManager") as TournamentManager;
        }
        vrcMatchesPerDay = new List<int>();
    }

    public void Init() {
        vrcScrollRectTransform = ScrollRect.transform as RectTransform;
        ScrollRectHeight = vrcScrollRectTransform.rect.height;
        // Without a tournament manager from scene parameters, no rows are built.
        if (Pr_TournamentManager == null) {
            return;
        }

        InitMatchesList();

        InitTableRow();
    }

    private void InitMatchesList() {
        TournamentStageSaved vrlCurrentMatchStageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage();
        TournamentStage vrlCurrentMatchStage = Pr_TournamentManager.Pr_TournamentData.GetStageById(vrlCurrentMatchStageSaved.Pr_StageId);
        vrcAllMatchesList = vrlCurrentMatchStage.GetMatchesSortedByDateAndMatchId();
    }

    private void InitTableRow() {
        TournamentStageSaved vrlCurrentStageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage();
        TournamentStage vrlCurrentStage = Pr_TournamentManager.Pr_TournamentData.GetStageById(vrlCurrentStageSaved.Pr_StageId);
        long vrlPlayerTeamId = Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        for (int i = 0; i < vrcAllMatchesList.Count; i++) {
            TournamentMatchDay vrlMatch = vrcAllMatchesList[i];
            TournamentMatchDaySaved vrlMatchSaved = vrlCurrentStageSaved.GetMatchById(vrlMatch.Pr_MatchId);

            //Instantiate the day prefab container
            TournamentGroupSaved vrlGroup = null;
            int vrlMatchesOnSameDay = 0;
            GameObject vrlGameObject = Instantiate(DayRowPrefab);
            vrlGameObject.transform.SetParent(TableContent.transform, false);

            // With groups, the count covers only the group containing this match, so same-date
            // matches of different groups form separate blocks; GetRange below needs those counted
            // matches to be the next consecutive list entries.
            if (vrlCurrentStage.ContainsGroups()) {
                vrlGroup = vrlCurrentStageSaved.GetGroupContainsMatch(vrlMatch.Pr_MatchId);
                vrlMatchesOnSameDay = vrlCurrentStage.GetMatchCountOnDay(vrlMatch.Pr_Date, vrlGroup.Pr_GroupId);
            }
            else {
                vrlMatchesOnSameDay = vrlCurrentStage.GetMatchCountOnDay(vrlMatch.Pr_Date, -1);
            }
            // Example: matches a, b, c on one day and d on the next give GetRange(0, 3), then,
            // after i moves to 2 and the loop steps to 3, GetRange(3, 1).
            List<TournamentMatchDay> vrlTimeTableListForDate = vrcAllMatchesList.GetRange(i, vrlMatchesOnSameDay);
            TimeTableDayRowManager vrlDayScript = vrlGameObject.GetComponent<TimeTableDayRowManager>();
            vrlDayScript.Init(vrlTimeTableListForDate, vrlGroup, vrlMatch.Pr_Date, this);

            // Together with the loop increment, moves i to the first match of the next block.
            i += (vrlMatchesOnSameDay - 1);
            vrcMatchesPerDay.Add(vrlMatchesOnSameDay);
        }
        // Forces layout now so row positions and content height are valid for ScrollToDay.
        LayoutRebuilder.ForceRebuildLayoutImmediate(TableContent.transform as RectTransform);
    }

    public void ReloadTableData(List<TournamentMatchDaySaved> vrpMatchesToReload) {
        if (Ev_MatchesReload != null) {
            Ev_MatchesReload(vrpMatchesToReload);
        }
    }

    public void ScrollToDay(int vrpMatchId) {
        // Nothing to scroll when the content fits inside the viewport.
        if ((TableContent.transform as RectTransform).rect.height <= ((ScrollRect.transform as RectTransform).rect.height)) {
            return;
        }

        int vrlPositionOnList = 0;
        if (vrpMatchId == -1) {//-1 is to find the last index
            vrlPositionOnList = vrcAllMatchesList.Count - 1;
        }
        else {
            TournamentMatchDay vrlMatch = vrcAllMatchesList.Find(vrlM => vrlM.Pr_MatchId == vrpMatchId);
            // IndexOf on the null from a failed Find gives -1, which the check below skips.
            vrlPositionOnList = vrcAllMatchesList.IndexOf(vrlMatch);
        }

        // Index 0 is already at the top, so only later matches scroll.
        if (vrlPositionOnList > 0) {
            int vrlMatchDayRowPosition = FindDayPositionByMatch(vrlPositionOnList);
            if (vrlMatchDayRowPosition == -1) {
                return;
            }
            Transform vrlRowTransform = TableContent.transform.GetChild(vrlMatchDayRowPosition);
            RectTransform vrlMatchRowRect = vrlRowTransform as RectTransform;
            // Row's distance from the content top for a centred pivot: e.g. anchored y -450 and
            // height 100 give 400.
            float vrlSize = Mathf.Abs(vrlMatchRowRect.anchoredPosition.y) - (vrlMatchRowRect.rect.height / 2);
            if (vrlSize < 0) {
                return;
            }

            ScrollRectHeight = vrcScrollRectTransform.rect.height;
            ContentHeight = TableTransform.rect.height;
            Vector2 vrlTargetPos = TableTransform.anchoredPosition;
            float vrlCurrentPosY = vrlTargetPos.y;
            float vrlDesiredPosY = vrlSize;
            float vrlDistanceToDesiredPos = vrlDesiredPosY - vrlCurrentPosY;
            // Furthest the content can move up, e.g. content 2000 and viewport 800 give 1200.
            float vrlMaxDistanceAvailable = ContentHeight - ScrollRectHeight;
            // The tween below is relative, so y here is an offset: from 300 with a limit of 1200,
            // a desired 1500 moves by 900 and stops at 1200, while a desired 400 moves by 100.
            if (vrlDesiredPosY > vrlMaxDistanceAvailable) {
                vrlTargetPos.y = vrlCurrentPosY < vrlMaxDistanceAvailable ? vrlMaxDistanceAvailable - vrlCurrentPosY : vrlCurrentPosY - vrlMaxDistanceAvailable;
            }
            else {
                vrlTargetPos.y = vrlDistanceToDesiredPos;
            }

            // Inertia is off during the 0.5 s tween so leftover scroll velocity doesn't fight it,
            // and it is restored on completion.
            ScrollRect.inertia = false;
            Go.to(TableTransform, 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", vrlTargetPos, true)).setOnCompleteHandler((c) => {
                ScrollRect.inertia = true;
            });
        }
    }

    /// <summary>
    /// Walks the block counts and returns the first block whose running end passes the index; e.g.
    /// counts 3, 2 and index 4: 0+3 &gt; 4 fails, then 3+2 &gt; 4 returns 1. Returns -1 past the
    /// last block.
    /// </summary>
    private int FindDayPositionByMatch(int vrpMatchPositionOnList) {
        int vrlCounterLastListSize = 0;
        for (int i = 0, vrlLen = vrcMatchesPerDay.Count; i < vrlLen; i++) {
            if (vrlCounterLastListSize + vrcMatchesPerDay[i] > vrpMatchPositionOnList) {
                return i;
            }
            else {
                vrlCounterLastListSize += vrcMatchesPerDay[i];
            }
        }
        return -1;
    }
}
