/*
 * Base challenge hook for a team: OnInit stores it, and by default progress is shown and the
 * judge's decision is never accepted, both overridable by subclasses.
 */
using Core.Attributes;
using Core.Collections;
using Match.InGameEvents;
using Rules;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamChallengeDecision : Core.CoreBehaviour
    {
        public TeamScript Team { get; private set; }

        [CoreInject] protected GameRulesJudge Judge;

        public void OnInit(TeamScript team)
        {
            Team = team;
        }

        public virtual bool ShowProgressForJudgeDecision => true;

        public virtual bool AcceptJudgeDecision()
        {
            return false;
        }
    }
}
