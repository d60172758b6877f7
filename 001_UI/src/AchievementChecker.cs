/*
 * Turns game events into achievement progress. OnAchievementEvent reads the event kind from the
 * AchievementInfo and routes it to one handler. Each handler looks up fixed achievement ids in the
 * manager's collection, filters them by competition type and skips those already completed on the
 * event's difficulty. It then completes an achievement at once, completes it when the event's
 * fields meet a condition, or advances a counter through the manager and completes it when the
 * manager reports the target reached. Progress and completion state live in AchievementsManager
 * and in each Achievement's saved data; the checker keeps none of its own.
 */
using System.Linq;
using UnityEngine;

public class AchievementChecker : MonoBehaviour
{
    /// <summary>
    /// Event kinds without a case here are ignored. NEW_BALL and UNLOCKED_TEAM reuse the
    /// CHECK_BALLS and CHECK_TEAMS handlers, so an unlock is judged by the same total-count rule as
    /// an explicit check.
    /// </summary>
    public void OnAchievementEvent(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        switch (vrpInfo.Pr_Event)
        {
            case En_AchievementEvent.PLAYED_MATCH:
                OnPlayedMatch(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.BLOCK:
                OnBlock(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.BOUGHT_INAP:
                OnBoughtInapp(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.CHALLENGE:
                OnChallengeTaken(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.CHAMPIONSHIP_PLACE:
                OnChampionshipPlace(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.CHAMPIONSHIP_PLACE_SCORE:
                OnChampionshipPlaceScore(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.CHECK_BALLS:
                OnCheckBalls(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.CHECK_TEAM:
                OnCheckTeams(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.FACEBOOK:
                OnFacebook(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.HOW_TO_PLAY:
                OnHowToPlay(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.MORE_GAMES:
                OnMoreGames(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.MOTIVATION_TALK:
                OnMotivationTalk(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.NEW_BALL:
                OnNewBall(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.NEW_STADIUM:
                OnNewStadium(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.PROMOTION_FROM_GROUP:
                OnPromotionFromGroup(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.PROMOTION_TO_FINAL:
                OnPromotionToFinal(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.PROMOTION_TO_QUATERFINAL:
                OnPromotionToQuaterFinal(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.PROMOTION_TO_SEMIFINAL:
                OnPromotionToSemiFinal(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.SERVE_ACE:
                OnServeAce(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.SHARE:
                OnShare(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.SHOWN_STATS:
                OnShownStats(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.STRIKE_POINT:
                OnStrikePoint(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.TRAINING:
                OnTraining(vrpManager, vrpInfo);
                break;
            case En_AchievementEvent.UNLOCKED_TEAM:
                OnUnlockedTeam(vrpManager, vrpInfo);
                break;
        }
    }

    /// <summary>
    /// Reads completion from the saved user data, and with no saved data nothing counts as
    /// completed. When the achievement isn't tracked per difficulty, the hard flag serves as its
    /// single completion flag whatever difficulty is passed. Otherwise the flag for the given level
    /// is returned, and a level outside the three handled ones yields false.
    /// </summary>
    private bool IsAchievementCompleted(Achievement vrpAchievement, En_DifficultyLevel vrpDifficulty)
    {
        if (vrpAchievement.Pr_SavedAchievement == null)
        {
            return false;
        }

        if (vrpAchievement.Pr_CompletionOnDifficultyLevels == false)
        {
            return vrpAchievement.Pr_SavedAchievement.Pr_CompletedHard;
        }

        switch (vrpDifficulty)
        {
            case En_DifficultyLevel.EASY:
                return vrpAchievement.Pr_SavedAchievement.Pr_CompletedEasy;
            case En_DifficultyLevel.NORMAL:
                return vrpAchievement.Pr_SavedAchievement.Pr_CompletedNormal;
            case En_DifficultyLevel.HARD:
                return vrpAchievement.Pr_SavedAchievement.Pr_CompletedHard;
        }

        return false;
    }

    /// <summary>
    /// Handles the end of a match. Each id is checked on its own, so one match can complete
    /// several. Example: a result with DownTeamScore 3, UpTeamScore 0 and Pr_MatchLength 25
    /// completes ids 0, 1, 2, 3 and 5 if they are still open and advances the counters of ids 33,
    /// 34, 35 and 36. It leaves id 4 untouched, because id 4 needs UpTeamScore 2.
    /// </summary>
    private void OnPlayedMatch(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(0);
        // Every lookup is filtered by competition type before the completed check, so an
        // achievement outside the event's competition is neither completed nor counted.
        if (CheckAvailableOnCompetitionType(achievement,vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        // Ids 33 and 34 count every match that passes the competition filter; ids 35 and 36
        // further down count only matches with DownTeamScore 3.
        achievement = vrpManager.Pr_Achievements.FindAchivWithId(33);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                // The manager advances the stored counter and also reports whether the target was
                // reached. Completion is a separate call, made only when that report is true.
                if (vrpManager.IncrementAchievementValueAndCheckCompleted(achievement, vrpInfo.Pr_Difficulty))
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(34);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                if (vrpManager.IncrementAchievementValueAndCheckCompleted(achievement, vrpInfo.Pr_Difficulty))
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(1);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_MatchLength == 25)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(2);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_DownTeamScore == 3)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(3);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_DownTeamScore == 3 && vrpInfo.Pr_MatchLength == 25)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        // Ids 4 and 5 split the DownTeamScore 3 results by the other score: 3 against 2 for id 4,
        // and 3 against 0 for id 5. A 3 against 1 result completes neither.
        achievement = vrpManager.Pr_Achievements.FindAchivWithId(4);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_DownTeamScore == 3 && vrpInfo.Pr_UpTeamScore == 2)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(5);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_DownTeamScore == 3 && vrpInfo.Pr_UpTeamScore == 0)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(35);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_DownTeamScore == 3)
            {
                if (vrpManager.IncrementAchievementValueAndCheckCompleted(achievement, vrpInfo.Pr_Difficulty))
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(36);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_DownTeamScore == 3)
            {
                if (vrpManager.IncrementAchievementValueAndCheckCompleted(achievement, vrpInfo.Pr_Difficulty))
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }
    }

    /// <summary>
    /// Each block completes id 13 and advances the counter of id 32. Id 44 is considered only for
    /// blocks flagged Pr_AfterTrick.
    /// </summary>
    private void OnBlock(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(13);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(32);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                if (vrpManager.IncrementAchievementValueAndCheckCompleted(achievement, vrpInfo.Pr_Difficulty))
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }

        if (vrpInfo.Pr_AfterTrick == true)
        {
            achievement = vrpManager.Pr_Achievements.FindAchivWithId(44);
            if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
            {
                if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }
    }

    /// <summary>
    /// A purchase completes id 22 on the first event; no purchase detail is checked.
    /// </summary>
    private void OnBoughtInapp(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(22);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Taking a challenge completes id 20 only when Pr_ChallengeWon is set, so a lost challenge
    /// changes nothing.
    /// </summary>
    private void OnChallengeTaken(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(20);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_ChallengeWon == true)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Ids 10, 37 and 41 complete on Pr_TournamentPlace 1, and id 11 completes on place 3. A second
    /// place completes none of them, and each id is further gated by its own competition types.
    /// </summary>
    private void OnChampionshipPlace(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(10);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_TournamentPlace == 1)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(11);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_TournamentPlace == 3)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(37);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_TournamentPlace == 1)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(41);
        // A null lookup for id 41 skips it here instead of reaching the competition check, which
        // reads the achievement's list.
        if (achievement != null && CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_TournamentPlace == 1)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Ids 39 and 43 complete only on a 3 to 0 win in Pr_WinTeamScore and Pr_LostTeamScore; a 3 to
    /// 1 win completes neither. Id 43 gets the same null-lookup guard as id 41.
    /// </summary>
    private void OnChampionshipPlaceScore(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(39);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_WinTeamScore == 3 && vrpInfo.Pr_LostTeamScore == 0)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(43);
        if (achievement != null && CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_WinTeamScore == 3 && vrpInfo.Pr_LostTeamScore == 0)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Compares the total unlocked count with each achievement's Pr_Value instead of counting
    /// events. The current value is stored before the completion check, so the progress stored for
    /// ids 17 and 18 keeps following the count even after completion. Example: with Pr_Value 10 for
    /// id 17 and 20 for id 18, a count of 12 completes 17 and records 12 for 18, which stays open.
    /// </summary>
    private void OnCheckBalls(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(17);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            vrpManager.SetAchievementCurrentValue(achievement, vrpInfo.Pr_Difficulty, vrpInfo.Pr_UnlockedObjectsCount);

            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_UnlockedObjectsCount >= achievement.Pr_Value)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(18);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            vrpManager.SetAchievementCurrentValue(achievement, vrpInfo.Pr_Difficulty, vrpInfo.Pr_UnlockedObjectsCount);

            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_UnlockedObjectsCount >= achievement.Pr_Value)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Applies the same rule as OnCheckBalls to ids 27 and 28, using the unlocked team count
    /// carried by the event.
    /// </summary>
    private void OnCheckTeams(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(27);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            vrpManager.SetAchievementCurrentValue(achievement, vrpInfo.Pr_Difficulty, vrpInfo.Pr_UnlockedObjectsCount);

            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_UnlockedObjectsCount >= achievement.Pr_Value)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(28);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            vrpManager.SetAchievementCurrentValue(achievement, vrpInfo.Pr_Difficulty, vrpInfo.Pr_UnlockedObjectsCount);

            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_UnlockedObjectsCount >= achievement.Pr_Value)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// One-step achievements like this one complete on the first qualifying event. Later events
    /// find them completed and do nothing.
    /// </summary>
    private void OnFacebook(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(25);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Id 23 follows the same first-event pattern, with no condition beyond the competition filter.
    /// </summary>
    private void OnHowToPlay(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(23);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    private void OnMoreGames(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(24);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Id 29 completes on the first talk. Id 40 has no completed check before the increment, so its
    /// counter moves on every talk that passes the competition filter. CompleteAchievement is then
    /// called whenever the manager reports the target reached.
    /// </summary>
    private void OnMotivationTalk(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(29);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(40);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (vrpManager.IncrementAchievementValueAndCheckCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// A new ball reruns the full ball check, so the stored value and completion of ids 17 and 18
    /// follow the count carried by this event.
    /// </summary>
    private void OnNewBall(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        OnCheckBalls(vrpManager, vrpInfo);
    }

    /// <summary>
    /// Completes id 19 on the first stadium event; unlike the ball and team checks, no count is
    /// involved.
    /// </summary>
    private void OnNewStadium(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(19);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Only a first place in the group completes id 6; a Pr_GroupPlace of 2 arrives as the same
    /// event but changes nothing.
    /// </summary>
    private void OnPromotionFromGroup(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(6);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_GroupPlace == 1)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Reaching the final completes id 9 for the event's difficulty. When id 9 is tracked per
    /// level, the completed check looks only at that level's flag.
    /// </summary>
    private void OnPromotionToFinal(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(9);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// The same event completes ids 7 and 38 independently, so each can carry its own
    /// competition-type list.
    /// </summary>
    private void OnPromotionToQuaterFinal(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(7);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(38);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Ids 8 and 42 work as in the quarterfinal handler; id 42 is skipped when its lookup returns
    /// null.
    /// </summary>
    private void OnPromotionToSemiFinal(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(8);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(42);
        if (achievement != null && CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Id 12 completes on the first ace. Id 14 compares Pr_ServeAceCount, a count carried by the
    /// event, with its own Pr_Value and keeps no counter: with Pr_Value 5, a count of 4 leaves it
    /// open and a count of 5 completes it.
    /// </summary>
    private void OnServeAce(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(12);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(14);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && achievement.Pr_Value <= vrpInfo.Pr_ServeAceCount)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Completes id 26 on the first share event.
    /// </summary>
    private void OnShare(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(26);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Only stats shown with Pr_AfterMatch set complete id 21; other stats views are ignored.
    /// </summary>
    private void OnShownStats(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(21);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                if(vrpInfo.Pr_AfterMatch == true)
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }
    }

    /// <summary>
    /// Each strike point advances the counters of ids 30 and 31 separately. Each one completes when
    /// the manager reports its own target reached.
    /// </summary>
    private void OnStrikePoint(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(30);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                if (vrpManager.IncrementAchievementValueAndCheckCompleted(achievement, vrpInfo.Pr_Difficulty))
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(31);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                if (vrpManager.IncrementAchievementValueAndCheckCompleted(achievement, vrpInfo.Pr_Difficulty))
                {
                    vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
                }
            }
        }
    }

    /// <summary>
    /// Any training event completes id 15; id 16 also needs Pr_TrainingAllMaxed.
    /// </summary>
    private void OnTraining(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        Achievement achievement = vrpManager.Pr_Achievements.FindAchivWithId(15);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty))
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }

        achievement = vrpManager.Pr_Achievements.FindAchivWithId(16);
        if (CheckAvailableOnCompetitionType(achievement, vrpInfo))
        {
            if (!IsAchievementCompleted(achievement, vrpInfo.Pr_Difficulty) && vrpInfo.Pr_TrainingAllMaxed == true)
            {
                vrpManager.CompleteAchievement(achievement, vrpInfo.Pr_Difficulty);
            }
        }
    }

    /// <summary>
    /// Unlocking a team reruns the team check, which records the new count for ids 27 and 28.
    /// </summary>
    private void OnUnlockedTeam(AchievementsManager vrpManager, AchievementInfo vrpInfo)
    {
        OnCheckTeams(vrpManager, vrpInfo);
    }

    /// <summary>
    /// Decides whether an achievement may progress in the event's competition. A missing or empty
    /// list means no restriction, and an event without a competition type passes every achievement;
    /// otherwise an entry with the same type must exist. Example: an achievement that lists only
    /// one type ignores events of any other type but accepts events that carry no type.
    /// </summary>
    private bool CheckAvailableOnCompetitionType(Achievement vrpAchievement, AchievementInfo vrpInfo)
    {
        if(vrpAchievement.Pr_CompetitionTypes == null || vrpAchievement.Pr_CompetitionTypes.Count == 0)
        {
            return true;
        }

        if(vrpInfo.Pr_CompetitionType.HasValue == false)
        {
            return true;
        }

        // FirstOrDefault returns null when nothing matches, which gives false; duplicate entries
        // don't change the result.
        return vrpAchievement.Pr_CompetitionTypes.FirstOrDefault(x => x.Pr_CompetitionType == vrpInfo.Pr_CompetitionType.Value) != null;
    }
}
