/*
 * Fills a knockout bracket view whose rounds are serialized arrays of match widgets, and scrolls
 * its content to a chosen match. InitBracket stores the TournamentManager that every other method
 * reads, so it must run first. It then calls ReloadBracket, which picks the rounds to populate
 * from the current stage's phase. Each round's widgets are bound by index, either to saved matches
 * when the stage has been saved or to the tournament data's planned matches otherwise. Scrolling
 * finds a widget, resets zoom, computes a clamped anchored position for the content and tweens it
 * there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TournamentBracketManager : MonoBehaviour
{
    public TournamentManager Pr_TournamentManager { get; internal set; }

    /// <summary>
    /// Each round array is indexed in the same order as the matches its stage returns, so it needs
    /// at least as many widgets as that stage has matches, or the Init loops index past its end.
    /// </summary>
    public TournamentBracketMatch[] OneSixteenthMatches;
    public TournamentBracketMatch[] OneEightMatches;
    public TournamentBracketMatch[] QuarterFinalsMatches;
    public TournamentBracketMatch[] SemiFinalsMatches;
    public TournamentBracketMatch[] FinalMatches;

    public PinchableScrollRect ScrollRect;
    public Transform ContentMaskTransform;
    public GameObject Content;

    public delegate void OnEventMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload);
    /// <summary>
    /// Raised only by ReloadMatches, with the list of saved matches passed through unchanged.
    /// </summary>
    public event OnEventMatchesReload Ev_MatchesReload;

    /// <summary>
    /// Returns the last widget of the round matching the current stage's phase, and any phase not
    /// listed falls through to the one-sixteenth round. An empty array for that round makes the
    /// Length - 1 index throw.
    /// </summary>
    private TournamentBracketMatch GetLastMatchBracketByCurrentStage()
    {
        var stageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage();
        var stage = Pr_TournamentManager.Pr_TournamentData.GetStageById(stageSaved.Pr_StageId);
        switch (stage.Pr_Phase)
        {
            case En_TournamentPhase.Final:
                return FinalMatches[FinalMatches.Length - 1];
            case En_TournamentPhase.Semifinals:
                return SemiFinalsMatches[SemiFinalsMatches.Length - 1];
            case En_TournamentPhase.Quarterfinals:
                return QuarterFinalsMatches[QuarterFinalsMatches.Length - 1];
            case En_TournamentPhase.OneEight:
                return OneEightMatches[OneEightMatches.Length - 1];
            default:
                return OneSixteenthMatches[OneSixteenthMatches.Length - 1];
        }
    }
    /// <summary>
    /// With a saved match, searches every widget from the first round to the final for one whose
    /// saved match id matches. With null, it falls back to the last widget of the current round. If
    /// no widget matches, bracketMatch stays null and nothing scrolls.
    /// </summary>
    private void ScrollToMatch(TournamentMatchDaySaved vrpMatchSaved)
    {
        TournamentBracketMatch bracketMatch = null;
        if (vrpMatchSaved != null)
        {
            var stageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage();
            var stage = Pr_TournamentManager.Pr_TournamentData.GetStageById(stageSaved.Pr_StageId);

            var allMatches = new List<TournamentBracketMatch>();
            allMatches.AddRange(OneSixteenthMatches);
            allMatches.AddRange(OneEightMatches);
            allMatches.AddRange(QuarterFinalsMatches);
            allMatches.AddRange(SemiFinalsMatches);
            allMatches.AddRange(FinalMatches);
            // FirstOrDefault returns the earliest widget in round order if ids repeat, and null if
            // none match.
            bracketMatch = allMatches.FirstOrDefault(x => x.Pr_MatchSaved.Pr_MatchId == vrpMatchSaved.Pr_MatchId);
        }
        else
        {
            bracketMatch = GetLastMatchBracketByCurrentStage();
        }

        // set ended in selected position
        if (bracketMatch != null)
        {
            var bracketTransform = bracketMatch.transform as RectTransform;
            SnapTo(bracketTransform);
        }
    }

    /// <summary>
    /// All measuring happens inside the ResetZoom callback, so positions are read at unzoomed
    /// scale.
    /// </summary>
    private void SnapTo(RectTransform vrpTargetRectTransform)
    {
        ScrollRect.ResetZoom(vrpResp =>
        {
            var targetSize = new Vector2(vrpTargetRectTransform.rect.width, vrpTargetRectTransform.rect.height);
            // Forces pending layout so the rects and positions read below are current.
            Canvas.ForceUpdateCanvases();
            var contentTransform = Content.transform as RectTransform;
            // Offset of the content's pivot from the target's, both expressed in the scroll rect's
            // local space.
            Vector2 positionInContent = ScrollRect.transform.InverseTransformPoint(contentTransform.position) - ScrollRect.transform.InverseTransformPoint(vrpTargetRectTransform.position);
            var contentMaskTransform = ContentMaskTransform as RectTransform;
            var maskWidth = contentMaskTransform.rect.width;
            var maskHeight = contentMaskTransform.rect.height;
            // Shifts by half the mask so the target lands mid-view. The x result is kept within
            // -(contentWidth - maskWidth) to 0 and the y result within 0 to contentHeight -
            // maskHeight. For example, with content 2000 wide and a mask 800 wide, minX is -1200.
            // A positionInContent.x of -1500 gives -1100 and is kept, while -1800 gives -1400 and
            // clamps to -1200.
            float diffX = positionInContent.x + maskWidth / 2;
            float diffY = positionInContent.y - maskHeight / 2;
            int minOffsetX = 0;
            int maxOffsetY = 0;

            float minX = -(contentTransform.rect.width - maskWidth);
            float maxY = contentTransform.rect.height - maskHeight;

            diffX = Mathf.Min(minOffsetX, diffX);
            diffY = Mathf.Max(maxOffsetY, diffY);
            // The minX bound is applied last, so if the content is narrower than the mask, minX is
            // positive and becomes the result.
            diffX = Mathf.Max(minX, diffX);
            diffY = Mathf.Min(maxY, diffY);
            Vector2 endPosition = new Vector2(diffX, diffY);

            // Inertia stays off for the 0.5 s tween and is restored only in its completion
            // handler.
            ScrollRect.inertia = false;
            Go.to(contentTransform, 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", endPosition)).setOnCompleteHandler(
                som =>
                {
                    ScrollRect.inertia = true;
                });
        });
    }

    /// <summary>
    /// Must run before any other method, since they all read Pr_TournamentManager.
    /// </summary>
    public void InitBracket(TournamentManager vrpTournamentManager)
    {
        Pr_TournamentManager = vrpTournamentManager;

        var stageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage();
        var stage = Pr_TournamentManager.Pr_TournamentData.GetStageById(stageSaved.Pr_StageId);

        ReloadBracket();
    }

    /// <summary>
    /// Each phase populates its own round, the round after it and every earlier round, and Final
    /// and Semifinals both populate all five. A phase not listed populates nothing.
    /// </summary>
    public void ReloadBracket()
    {
        var stageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage();
        var stage = Pr_TournamentManager.Pr_TournamentData.GetStageById(stageSaved.Pr_StageId);
        switch (stage.Pr_Phase)
        {
            case En_TournamentPhase.Final:
            case En_TournamentPhase.Semifinals:
                InitFinalsMatches();
                InitSemiFinalsMatches();
                InitQuarterFinalsMatches();
                InitOneEightMatches();
                InitOneSixteenthMatches();
                break;
            case En_TournamentPhase.Quarterfinals:
                InitSemiFinalsMatches();
                InitQuarterFinalsMatches();
                InitOneEightMatches();
                InitOneSixteenthMatches();
                break;
            case En_TournamentPhase.OneEight:
                InitQuarterFinalsMatches();
                InitOneEightMatches();
                InitOneSixteenthMatches();
                break;
            case En_TournamentPhase.OneSixteenth:
                InitOneEightMatches();
                InitOneSixteenthMatches();
                break;
        }
    }
    /// <summary>
    /// Notifies subscribers first, then scrolls straight away without waiting a frame.
    /// </summary>
    public void ReloadMatches(List<TournamentMatchDaySaved> vrpMatchesToReload)
    {
        if (Ev_MatchesReload != null)
        {
            Ev_MatchesReload(vrpMatchesToReload);
        }

        ScrollToFirstUnplayedMatch(false);
    }

    /// <summary>
    /// Unlike the later rounds, this one always reads the saved stage and has no fallback to the
    /// tournament data.
    /// </summary>
    private void InitOneSixteenthMatches()
    {
        var currentStageInfo = Pr_TournamentManager.Pr_TournamentData.GetStageByPhase(En_TournamentPhase.OneSixteenth);
        var matchesSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetStageById(currentStageInfo.Pr_StageId).GetAllMatchesInStage();
        for (int i = 0; i < matchesSaved.Count; i++)
        {
            var matchSaved = matchesSaved[i];
            var bracketMatch = OneSixteenthMatches[i];
            bracketMatch.Init(this, matchSaved);
        }
    }
    /// <summary>
    /// When the stage has been saved, its saved matches are bound. Otherwise the planned matches
    /// from the tournament data are bound through the other Init overload.
    /// </summary>
    private void InitOneEightMatches()
    {
        var currentStageInfo = Pr_TournamentManager.Pr_TournamentData.GetStageByPhase(En_TournamentPhase.OneEight);
        var currentStageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetStageById(currentStageInfo.Pr_StageId);
        if (currentStageSaved != null)
        {
            var matchesSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetStageById(currentStageInfo.Pr_StageId).GetAllMatchesInStage();
            for (int i = 0; i < matchesSaved.Count; i++)
            {
                var matchSaved = matchesSaved[i];
                var bracketMatch = OneEightMatches[i];
                bracketMatch.Init(this, matchSaved);
            }
        }
        else
        {
            var matches = Pr_TournamentManager.Pr_TournamentData.GetStageById(currentStageInfo.Pr_StageId).GetAllMatchesInStage();
            for (int i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                var bracketMatch = OneEightMatches[i];
                bracketMatch.Init(this, match);
            }
        }
    }
    /// <summary>
    /// Follows the same rule as the one-eight round: saved matches when the stage is saved,
    /// otherwise planned matches from the tournament data.
    /// </summary>
    private void InitQuarterFinalsMatches()
    {
        var currentStageInfo = Pr_TournamentManager.Pr_TournamentData.GetStageByPhase(En_TournamentPhase.Quarterfinals);
        var currentStageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetStageById(currentStageInfo.Pr_StageId);
        if (currentStageSaved != null)
        {
            var matchesSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetStageById(currentStageInfo.Pr_StageId).GetAllMatchesInStage();
            for (int i = 0; i < matchesSaved.Count; i++)
            {
                var matchSaved = matchesSaved[i];
                var bracketMatch = QuarterFinalsMatches[i];
                bracketMatch.Init(this, matchSaved);
            }
        }
        else
        {
            var matches = Pr_TournamentManager.Pr_TournamentData.GetStageById(currentStageInfo.Pr_StageId).GetAllMatchesInStage();
            for (int i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                var bracketMatch = QuarterFinalsMatches[i];
                bracketMatch.Init(this, match);
            }
        }
    }
    /// <summary>
    /// Follows the same rule as the one-eight round: saved matches when the stage is saved,
    /// otherwise planned matches from the tournament data.
    /// </summary>
    private void InitSemiFinalsMatches()
    {
        var currentStageInfo = Pr_TournamentManager.Pr_TournamentData.GetStageByPhase(En_TournamentPhase.Semifinals);
        var currentStageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetStageById(currentStageInfo.Pr_StageId);
        if (currentStageSaved != null)
        {
            var matchesSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetStageById(currentStageInfo.Pr_StageId).GetAllMatchesInStage();
            for (int i = 0; i < matchesSaved.Count; i++)
            {
                var matchSaved = matchesSaved[i];
                var bracketMatch = SemiFinalsMatches[i];
                bracketMatch.Init(this, matchSaved);
            }
        }
        else
        {
            var matches = Pr_TournamentManager.Pr_TournamentData.GetStageById(currentStageInfo.Pr_StageId).GetAllMatchesInStage();
            for (int i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                var bracketMatch = SemiFinalsMatches[i];
                bracketMatch.Init(this, match);
            }
        }
    }
    /// <summary>
    /// Uses the already fetched saved stage directly, but binds widgets with the same
    /// saved-or-planned rule as the other rounds.
    /// </summary>
    private void InitFinalsMatches()
    {
        var currentStageInfo = Pr_TournamentManager.Pr_TournamentData.GetStageByPhase(En_TournamentPhase.Final);
        var currentStageSaved = Pr_TournamentManager.Pr_TorunamentSaved.GetStageById(currentStageInfo.Pr_StageId);
        if (currentStageSaved != null)
        {
            var matchesSaved = currentStageSaved.GetAllMatchesInStage();
            for (int i = 0; i < matchesSaved.Count; i++)
            {
                var matchSaved = matchesSaved[i];
                var bracketMatch = FinalMatches[i];
                bracketMatch.Init(this, matchSaved);
            }
        }
        else
        {
            var matches = Pr_TournamentManager.Pr_TournamentData.GetStageById(currentStageInfo.Pr_StageId).GetAllMatchesInStage();
            for (int i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                var bracketMatch = FinalMatches[i];
                bracketMatch.Init(this, match);
            }
        }
    }

    /// <summary>
    /// The match passed on may be null, in which case ScrollToMatch targets the last widget of the
    /// current round. When fromInit is true, scrolling is deferred through a coroutine.
    /// </summary>
    public void ScrollToFirstUnplayedMatch(bool fromInit)
    {
        var match = Pr_TournamentManager.GetFirstUnplayedMatch(-1L);
        if (fromInit)
        {
            StartCoroutine(ScrollToMatchWaitForFrame(match));
        }
        else
        {
            ScrollToMatch(match);
        }
    }
    /// <summary>
    /// Waits until the end of the frame and then 0.1 s more, so layout built during initialization
    /// is in place before SnapTo reads rect sizes.
    /// </summary>
    private IEnumerator ScrollToMatchWaitForFrame(TournamentMatchDaySaved vrpMatchSaved)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);
        ScrollToMatch(vrpMatchSaved);
    }
}
