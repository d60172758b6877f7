/*
 * Per-team hook for challenge decisions: it keeps the team passed to OnInit, finds the scene's
 * GameRulesJudge at Start, and offers overridable defaults that show judge progress and decline
 * the decision.
 */
using UnityEngine;

public class TeamChallengeDecision : MonoBehaviour, I_Team
{
    public TeamScript Pr_Team
    {
        get; internal set;
    }

    public GameRulesJudge Pr_Judge
    {
        get; internal set;
    }


    /// <summary>
    /// Wird nur einmal beim Start aufgrufen
    /// </summary>
    /// <param name="vrpTeam"></param>
    public void OnInit(TeamScript vrpTeam)
    {
        Pr_Team = vrpTeam;
    }

    void Start()
    {
        Pr_Judge = FindObjectOfType<GameRulesJudge>();
    }

    public virtual bool ShowProgressForJudgeDecision()
    {
        return true;
    }

    public virtual bool AcceptJudgeDecision()
    {
        return false;
    }
}
