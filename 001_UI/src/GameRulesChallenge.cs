using UnityEngine;

using System.Collections.Generic;
using System.Collections;

public class GameRulesChallenge : EventsBase, I_GameRules
{
    public GameRulesChallengeInfo Pr_ChallengeInfo { get; set; }
    public GameRules Pr_GameRules { get; internal set; }
    public ChallengeScript Pr_ChallengeScript { get; set; }

    private void Awake()
    {

    }

    public void OnInit(GameRules vrpGameRules)
    {
        Pr_GameRules = vrpGameRules;

        // This shares the object held in the save, so changes to the remaining challenge counts
        // land in the save data.
        Pr_ChallengeInfo = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_ChallengeInfo;

        Pr_EventsManager.Ev_TeamScoredPoint += OnEventTeamScoredPoint;
        Pr_EventsManager.Ev_TeamScoredSet += OnEventTeamScoredSet;
    }

    #region Timer and logic for when the challenge can be taken by a team
    private void OnEventTeamScoredSet(GameRulesPoints vrpPoints)
    {
        Pr_ChallengeInfo.ResetChallenges();
    }

    private void OnEventTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpRulesPoints)
    {
        bool lrlTaken = Pr_GameRules.IsTeamIdTeamUp(vrpRulesPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint);
        long lvlOtherTeamId = Pr_GameRules.GetOtherTeamId(vrpRulesPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint);

        Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_ChallengeTaken = false;

        // Only Field and Out calls can be challenged. Anything else goes straight to accepting the
        // point after a delay.
        if(CanDecisionBeChallenged() == false)
        {
            // We can give up already
            OnPointAccepted();
            return;
        }

        // Whichever branch runs, the offer always goes to the team that did not score this point.
        bool lrlThisIsPlayer = (Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId == Pr_GameRules.Pr_TeamUp.Pr_TeamInfo.Pr_TeamId);

        if(lrlThisIsPlayer && !lrlTaken)
        {
            OnCanShowChallengeForTeam(lvlOtherTeamId);
            return;
        }
        else if (!lrlThisIsPlayer)
        {
            if(lrlTaken)
            {
                OnCanShowChallengeForTeam(lvlOtherTeamId);
                return;
            }
        }

        if(lrlTaken)
        {
            OnCanShowChallengeForTeam(lvlOtherTeamId);
        }
        else if(!lrlTaken)
        {
            OnCanShowChallengeForTeam(lvlOtherTeamId);
        }
    }

    void OnCanShowChallengeForTeam(long vrpTeamId)
    {
        StartCoroutine(CaroutineShowChallengeTimerForTeamId(vrpTeamId));
    }

    private bool CanDecisionBeChallenged()
    {
        // Can we challenge de judge decision ??
        GameRulesJudgeEntry lrlJudgeDecision = Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_LastJudgeDecisiion;

        En_JudgeDecision lrlDecision = lrlJudgeDecision.Pr_DecisionMade;

        // If the judge is not out or field area we cant challenge
        if (lrlDecision != En_JudgeDecision.Field && lrlDecision != En_JudgeDecision.Out)
        {
            // We cant challenge maybe...
        } else
        {
            return true;
        }

        return false;
    }

    private void OnPointAccepted()
    {
        StartCoroutine(CaroutinePointAccepted());
    }

    private IEnumerator CaroutinePointAccepted()
    {
        // A short delay before the point is applied, so the rally outcome shows first.
        yield return new WaitForSeconds(0.6f);

        Pr_GameRules.Pr_PointsRules.AcceptTeamPoints();
    }

    private IEnumerator CaroutineShowChallengeTimerForTeamId(long vrpTeamId)
    {
        yield return new WaitForSeconds(0.5f);

        // With no challenge UI set, a point can never be challenged, and it is simply accepted.
        if (Pr_ChallengeScript == null)
        {
            OnPointAccepted();
            yield break;
        }

        TeamScript lrlTeam = Pr_GameRules.GetTeamViaId(vrpTeamId);

        bool lrlUserChallenge = true;

        // Opponent is a buddy and her will decide about his chal
        if (lrlTeam.ChallengeDecision != null)
        {
            // A team with a decision helper that shows no progress decides on its own after a
            // random 0.5 to 2 second delay. Otherwise the user is asked.
            if (lrlTeam.ChallengeDecision.ShowProgressForJudgeDecision() == false)
            {
                yield return new WaitForSeconds(Random.Range(0.5f, 2f));

                if (lrlTeam.ChallengeDecision.AcceptJudgeDecision() || (Pr_GameRules.IsTeamIdTeamUp(vrpTeamId) ? Pr_ChallengeInfo.Pr_TeamUpChallengesLeft : Pr_ChallengeInfo.Pr_TeamDownChallengesLeft) <= 0)
                {
                    OnPointAccepted();
                }
                else
                {
                    OnChallengeTaken(vrpTeamId);
                }

                lrlUserChallenge = false;
            }
        }

        // Show Challenge info
        if (lrlUserChallenge)
        {
            int lvlChallengesLeft = Pr_GameRules.IsTeamIdTeamUp(vrpTeamId) ? Pr_ChallengeInfo.Pr_TeamUpChallengesLeft : Pr_ChallengeInfo.Pr_TeamDownChallengesLeft;

            Pr_ChallengeScript.ShowChallenge(lvlChallengesLeft, Pr_ChallengeInfo.Pr_MaxChallengesPerTeam, vrpTeamId);
        }
    }

    public void OnChallengeNotTaken()
    {
        Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_ChallengeTaken = false;

        OnPointAccepted();
    }

    public void OnChallengeTaken(long vrpTeamId)
    {
        // Show Judge with Cards, and show if the decision was correct or not
        if (Pr_ChallengeScript == null)
        {
            OnPointAccepted();
            return;
        }

        // Mark this before raising the event, so listeners see the challenge as taken.
        Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_ChallengeTaken = true;

        // Go and show the challenge take info
        InvokeEvent(En_EventsNames.TeamTookChallenge, Pr_GameRules.GetTeamViaId(vrpTeamId), this);

        Pr_ChallengeScript.Pr_TeamTakenInfo.ShowChallengeTakenInfo(Pr_GameRules.GetTeamViaId(vrpTeamId));
    }

    // This does the logic of either 
    // A) the judge doesnt make "mistakes" thst means the team ended the point and there is nothing left to do
    // B) the judge makes mistakes, so we need to check it.
    //  B.1) We can correct the judge decision because if it was a mistake, for the point was wrong from before, so we need to correct the point.
    //  B.2) We accepted the judge decision
    public void AcceptOrCorrectJudgeDecision(int vrpTeamIdTakingChallenge)
    {
        // A judge who cannot err is always right. The challenger loses a challenge and the point
        // stands.
        if (Pr_GameRules.Pr_Judge.JudgeCanMakeErrorDecisions == false)
        {
            OnChallengeFailedForTeam(vrpTeamIdTakingChallenge);

            OnPointAccepted();
            return;
        }

        GameRulesJudgeEntry lrlJudgeDecision = Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_LastJudgeDecisiion;

        if (lrlJudgeDecision == null)
        {
            OnChallengeFailedForTeam(vrpTeamIdTakingChallenge);
            OnPointAccepted();
            return;
        }

        // -------------
        // We need to change the decision of the judge...
        if (lrlJudgeDecision.IsDecisionError())
        {
            // A wrong call moves the last point to the other team. No challenge is used up when a
            // challenge wins.
            Pr_GameRules.Pr_PointsRules.ChangeLastTeamPoint();

            // Achievements are only recorded for the down team's challenges.
            if (vrpTeamIdTakingChallenge == Pr_GameRules.Pr_TeamDown.TeamID)
            {
                En_TeamCompetitionType lrlExternalIdTouranmentGame = FindObjectOfType<GameSaveManager>().Pr_CurrentGameSaveInfo.Pr_CompetitionType;

                AchievementInfo lrlAchievementInfo = AchievementInfo.CreateChallenge(lrlExternalIdTouranmentGame, Pr_GameRules.Pr_RulesInfo.Pr_MatchDifficulty, true);

                AchievementsManager.AchievementEvent(lrlAchievementInfo);
            }

        }
        // -------------
        // We did lose the challenge, so accept the decision
        else
        {
            OnChallengeFailedForTeam(vrpTeamIdTakingChallenge);

            OnPointAccepted();

            if (Pr_GameRules.Pr_TeamDown.TeamID == vrpTeamIdTakingChallenge)
            {
                En_TeamCompetitionType lrlExternalIdTouranmentGame = FindObjectOfType<GameSaveManager>().Pr_CurrentGameSaveInfo.Pr_CompetitionType;

                AchievementInfo lrlAchievementInfo = AchievementInfo.CreateChallenge(lrlExternalIdTouranmentGame, Pr_GameRules.Pr_RulesInfo.Pr_MatchDifficulty, false);

                AchievementsManager.AchievementEvent(lrlAchievementInfo);
            }
        }
    }

    private void OnChallengeFailedForTeam(int vrpTeamIdTakingChallenge)
    {
        if (Pr_GameRules.IsTeamIdTeamUp(vrpTeamIdTakingChallenge))
        {
            Pr_ChallengeInfo.Pr_TeamUpChallengesLeft--;
            // Clamped so the count never goes below zero.
            Pr_ChallengeInfo.Pr_TeamUpChallengesLeft = Mathf.Max(0, Pr_ChallengeInfo.Pr_TeamUpChallengesLeft);
        }
        else
        {
            Pr_ChallengeInfo.Pr_TeamDownChallengesLeft--;
            Pr_ChallengeInfo.Pr_TeamDownChallengesLeft = Mathf.Max(0, Pr_ChallengeInfo.Pr_TeamDownChallengesLeft);
        }
    }

    #endregion
}
