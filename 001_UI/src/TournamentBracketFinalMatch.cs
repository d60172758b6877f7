/*
 * Drives the final match's bracket widget by building one GoTweenFlow per call, adding flag, name
 * and, on completion, score tweens of 0.2 s each, then playing it once. AnimateMatchCompleted
 * recolors the existing entries by result, while AnimatePartialMatch fills the widget from two
 * team records that may each be null.
 */
using UnityEngine;

public class TournamentBracketFinalMatch : TournamentBracketMatch
{
    public override void AnimateMatchCompleted(bool vrpFirstTeamWin)
    {
        var duration = 0.2f;
        var flow = new GoTweenFlow();

        AnimateTeamsFlag(flow, duration);

        // When vrpFirstTeamWin is true the first color argument is WinTeamNameColor and the second
        // LostTeamNameColor, and false swaps them, so position one follows the first team's result
        // whatever the local names say.
        var loserColor = vrpFirstTeamWin ? WinTeamNameColor : LostTeamNameColor;
        var winCOlor = vrpFirstTeamWin ? LostTeamNameColor : WinTeamNameColor;
        AnimateTeamsName(flow, loserColor, winCOlor, duration);

        // Score colors follow the same swap, so with vrpFirstTeamWin true the first score gets
        // ScoreWinTeamColor.
        var loserScoreColor = vrpFirstTeamWin ? ScoreWinTeamColor : ScoreLostTeamColor;
        var winScoreColor = vrpFirstTeamWin ? ScoreLostTeamColor : ScoreWinTeamColor;
        AnimateTeamsScore(flow, loserScoreColor, winScoreColor, duration);

        flow.play();
    }

    public override void AnimatePartialMatch(long vrpPlayerTeamId, TeamInfoScript vrpTeamFirst, TeamInfoScript vrpTeamSecond)
    {
        GoTweenFlow flow = new GoTweenFlow();
        float duration = 0.2f;
        // A missing team gets a null flag, a clear name color and an empty name, so an undecided
        // slot still animates without a null dereference.
        var flag1 = vrpTeamFirst == null ? null : UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrpTeamFirst.Pr_FlagFileName));
        var flag2 = vrpTeamSecond == null ? null : UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrpTeamSecond.Pr_FlagFileName));
        AnimateTeamsFlag(flow, flag1, flag2, duration);

        // Only the team whose Pr_Id equals vrpPlayerTeamId gets PlayerTeamNameColor, and every
        // other present team gets DefaultTeamNameColor.
        Color team1Color = vrpTeamFirst == null ? Color.clear : vrpPlayerTeamId != vrpTeamFirst.Pr_Id ? DefaultTeamNameColor : PlayerTeamNameColor;
        Color team2Color = vrpTeamSecond == null ? Color.clear : vrpPlayerTeamId != vrpTeamSecond.Pr_Id ? DefaultTeamNameColor : PlayerTeamNameColor;
        string team1Name = vrpTeamFirst == null ? string.Empty : vrpTeamFirst.GetTeamNameForCurrentLanguage().ToUpper();
        string team2Name = vrpTeamSecond == null ? string.Empty : vrpTeamSecond.GetTeamNameForCurrentLanguage().ToUpper();
        AnimateTeamsName(flow, team1Color, team2Color, team1Name, team2Name, duration);

        // play flow
        flow.play();
    }
}
