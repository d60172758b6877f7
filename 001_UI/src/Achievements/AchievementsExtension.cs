/*
 * Turns game and menu events into achievement progress, and separately formats achievement-earned
 * events for Google Analytics. OnAchievementEvent is the entry point. It switches on the event's
 * AchievementType to one private handler. Each handler reads fixed entries of the manager's
 * AchievementsRoot list and filters them by competition type and by the completion flags in their
 * saved state. It then completes them at once, completes them when a field of the AchievementInfo
 * matches, or first advances or sets a value through the manager. Every handler works on the same
 * manager and its AchievementsSavedData, and OnAchievementEvent calls Save once after the handler
 * returns. The two ReportAchievementComplete overloads are not called by the handlers here; they
 * only build and send the analytics event.
 */
using System;
using System.Linq;
using Analytics;
using Gender;
using TeamsAndContenders.Single;

namespace Achievements
{
    /// <summary>
    /// Holds the public extension methods on AchievementsManager plus private helpers, two of them
    /// extensions on Saveable.Achievement; as an internal class it is reachable only inside its own
    /// assembly.
    /// </summary>
    internal static class AchievementsExtension
    {
        /// <summary>
        /// Sends an analytics event in category "Osiągnięcia" whose action is "Zdobyto: " followed
        /// by the id and whose label names the difficulty in Polish; for id 7 on NORMAL the action
        /// is "Zdobyto: 7" and the label "Normalny".
        /// </summary>
        public static void ReportAchievementComplete(this AchievementsManager manager, 
            long achievementId, DifficultyLevel difficultyLevel)
        {
            var event_action = String.Format("Zdobyto: {0}", achievementId);
            // The label starts empty and the switch has no default, so a difficulty outside the
            // three named levels sends an empty label, exactly as the overload without a
            // difficulty does.
            var event_name = "";
            switch (difficultyLevel)
            {
                case DifficultyLevel.EASY:
                    // poziom łatwy
                    event_name = "Łatwy";
                    break;
                case DifficultyLevel.NORMAL:
                    // poziom normalny
                    event_name = "Normalny";
                    break;
                case DifficultyLevel.HARD:
                    // poziom trudny
                    event_name = "Trudny";
                    break;
            }
            // The numeric event value is fixed at 0, so the event carries its information only in
            // the action and label strings.
            GAHelper.ReportEvent("Osiągnięcia", event_action, event_name, 0);
        }
    
        /// <summary>
        /// Komunikuje powodzenie osiągnięcia do GoogleAnalytics
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="achievementId">Identyfikator afiągnięcia</param>
        public static void ReportAchievementComplete(this AchievementsManager manager, 
            long achievementId)
        {
            const string event_action = "Zdobyto: {0}";
            // The label is empty, so events from this overload cannot be told apart by difficulty;
            // the action text matches the other overload for the same id.
            GAHelper.ReportEvent("Osiągnięcia", String.Format(event_action, achievementId), "", 0);
        }

        /// <summary>
        /// Each case ends in break, so exactly one handler runs per event; an AchievementType with
        /// no case skips the switch and only the save below happens.
        /// </summary>
        public static void OnAchievementEvent(this AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            // Two pairs of types share logic: NewBall reuses the CheckBalls handler and
            // UnlockedTeam reuses the CheckTeams handler, so changing either of those handlers
            // changes both event types.
            switch (achievementInfo.AchievementType)
            {
                case AchievementType.PlayedMatch:
                    OnPlayedMatch(achievementsManager, achievementInfo);
                    break;
                case AchievementType.Block:
                    OnBlock(achievementsManager, achievementInfo);
                    break;
                case AchievementType.BoughtInApp:
                    OnBoughtInApp(achievementsManager, achievementInfo);
                    break;
                case AchievementType.Challenge:
                    OnChallengeTaken(achievementsManager, achievementInfo);
                    break;
                case AchievementType.ChampionshipPlace:
                    OnChampionshipPlace(achievementsManager, achievementInfo);
                    break;
                case AchievementType.ChampionshipPlaceScore:
                    OnChampionshipPlaceScore(achievementsManager, achievementInfo);
                    break;
                case AchievementType.CheckBalls:
                    OnCheckBalls(achievementsManager, achievementInfo);
                    break;
                case AchievementType.CheckTeam:
                    OnCheckTeams(achievementsManager, achievementInfo);
                    break;
                case AchievementType.Facebook:
                    OnFacebook(achievementsManager, achievementInfo);
                    break;
                case AchievementType.HowToPlay:
                    OnHowToPlay(achievementsManager, achievementInfo);
                    break;
                case AchievementType.MoreGames:
                    OnMoreGames(achievementsManager, achievementInfo);
                    break;
                case AchievementType.MotivationTalk:
                    OnMotivationTalk(achievementsManager, achievementInfo);
                    break;
                case AchievementType.NewBall:
                    OnNewBall(achievementsManager, achievementInfo);
                    break;
                case AchievementType.NewStadium:
                    OnNewStadium(achievementsManager, achievementInfo);
                    break;
                case AchievementType.PromotionFromGroup:
                    OnPromotionFromGroup(achievementsManager, achievementInfo);
                    break;
                case AchievementType.PromotionToFinal:
                    OnPromotionToFinal(achievementsManager, achievementInfo);
                    break;
                case AchievementType.PromotionToQuarterFinal:
                    OnPromotionToQuaterFinal(achievementsManager, achievementInfo);
                    break;
                case AchievementType.PromotionToSemiFinal:
                    OnPromotionToSemiFinal(achievementsManager, achievementInfo);
                    break;
                case AchievementType.ServeAce:
                    OnServeAce(achievementsManager, achievementInfo);
                    break;
                case AchievementType.Share:
                    OnShare(achievementsManager, achievementInfo);
                    break;
                case AchievementType.ShownStats:
                    OnShownStats(achievementsManager, achievementInfo);
                    break;
                case AchievementType.StrikePoint:
                    OnStrikePoint(achievementsManager, achievementInfo);
                    break;
                case AchievementType.Training:
                    OnTraining(achievementsManager, achievementInfo);
                    break;
                case AchievementType.UnlockedTeam:
                    OnUnlockedTeam(achievementsManager, achievementInfo);
                    break;
            }
            // Save runs once per event, after the handler returns, and also when no case matched.
            achievementsManager.AchievementsSavedData.Save();
        }

        /// <summary>
        /// Each "Achievement - N" block reads AchievementsRoot[N-1]: the numbers in those comments
        /// are one-based and the indexes zero-based, so entry 34 is index 33. Inserting or
        /// reordering entries in that list retargets every block in this class. Blocks are
        /// independent, and one match can complete several at once. For example, a match with
        /// DownTeamScore 3, UpTeamScore 2 and MatchLength 25 can complete 1, 2, 3, 4 and 5 (6 needs
        /// UpTeamScore 0), and it advances 34, 35, 36, 37 and 53.
        /// </summary>
        private static void OnPlayedMatch(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 1
            var achievement = achievementsManager.AchievementsRoot[0];
            // Pattern used by almost every block: skip the entry when it is null, not offered for
            // this competition type, or already completed for this difficulty and gender. Finished
            // achievements never reach CompleteAchievement or the counter calls this way.
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (!IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 34
            achievement = achievementsManager.AchievementsRoot[33];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                // Counter block: the manager's increment call returns whether the counter has
                // reached completion, and only then is the achievement completed. Because the
                // availability check guards the call, the counter stops advancing once the
                // achievement is completed for this difficulty and gender.
                if (achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 35
            achievement = achievementsManager.AchievementsRoot[34];
            // Counter 35 advances on the same matches as 34 but is completed on its own, when its
            // own increment call returns true.
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }

            //Achievement - 2
            achievement = achievementsManager.AchievementsRoot[1];
            // From here on the blocks read match details; the three blocks above ignore them and
            // react to every played match that passes the filter.
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                // Completes only when MatchLength is exactly 25; any other length leaves it open
                // for a later match.
                if(achievementInfo.MatchLength == 25)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 3
            achievement = achievementsManager.AchievementsRoot[2];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                // DownTeamScore must be exactly 3; UpTeamScore is not looked at in this block.
                if(achievementInfo.DownTeamScore == 3)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 4
            achievement = achievementsManager.AchievementsRoot[3];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                // Combines the conditions of blocks 2 and 3, so the first match meeting both can
                // complete 2, 3 and 4 together.
                if(achievementInfo.DownTeamScore == 3 && achievementInfo.MatchLength == 25)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 5
            achievement = achievementsManager.AchievementsRoot[4];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                // Needs the exact result 3 for DownTeamScore and 2 for UpTeamScore; a 3 to 1
                // result completes neither this block nor block 6.
                if(achievementInfo.DownTeamScore == 3 && achievementInfo.UpTeamScore == 2)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 6
            achievement = achievementsManager.AchievementsRoot[5];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                // Only the 3 to 0 result qualifies, so blocks 5 and 6 can never both complete on
                // the same match.
                if(achievementInfo.DownTeamScore == 3 && achievementInfo.UpTeamScore == 0)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 36
            achievement = achievementsManager.AchievementsRoot[35];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                // Only matches with DownTeamScore 3 advance this counter; any other score leaves
                // it unchanged rather than resetting it.
                if(achievementInfo.DownTeamScore == 3)
                {
                    if(achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                    {
                        achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                    }
                }
            }
            //Achievement - 37
            achievement = achievementsManager.AchievementsRoot[36];
            // Same score filter as block 36 but a separate counter, so 36 and 37 advance on the
            // same matches and complete whenever their own increment calls return true.
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if(achievementInfo.DownTeamScore == 3)
                {
                    if(achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                    {
                        achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                    }
                }
            }
            //Achievement - 53
            achievement = achievementsManager.AchievementsRoot[52];
            // This block spells the availability test out without the null guard in
            // AvailableOnCompetitionTypeAndNotCompleted. Entry 52 must therefore exist, because a
            // null entry throws here instead of being skipped.
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo) && !IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
            {
                if(achievementInfo.DownTeamScore == 3)
                {
                    if(achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                    {
                        achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                    }
                }
            }
        }

        /// <summary>
        /// Every block event that passes the filter completes 14 and advances counter 33;
        /// completing 45 additionally needs the event's AfterTrick flag.
        /// </summary>
        private static void OnBlock(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 14
            var achievement = achievementsManager.AchievementsRoot[13];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                    // There is no condition beyond the filter, so the first qualifying block event
                    // completes it.
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 33
            achievement = achievementsManager.AchievementsRoot[32];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if(achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 45
            if (achievementInfo.AfterTrick)
            {
                // The AfterTrick test comes before the lookup, so without that flag entry 44 is
                // never read at all.
                achievement = achievementsManager.AchievementsRoot[44];
                if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// Completes 23 on the first BoughtInApp event that passes the filter; no field beyond
        /// competition type, difficulty and gender is read.
        /// </summary>
        private static void OnBoughtInApp(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 23
            var achievement = achievementsManager.AchievementsRoot[22];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// Completes 21 only when ChallengeWon is true; a lost challenge changes nothing and leaves
        /// it open.
        /// </summary>
        private static void OnChallengeTaken(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 21
            var achievement = achievementsManager.AchievementsRoot[20];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (achievementInfo.ChallengeWon)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// TournamentPlace 1 can complete 11, 51, 38, 54 and 42, and place 3 can complete 12 and
        /// 52; any other place, such as 2, completes nothing. Several entries share one condition,
        /// so which of them an event reaches is decided by each entry's CompetitionTypes list and
        /// saved flags.
        /// </summary>
        private static void OnChampionshipPlace(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 11
            var achievement = achievementsManager.AchievementsRoot[10];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (achievementInfo.TournamentPlace== 1)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 51
            achievement = achievementsManager.AchievementsRoot[50];
            // Same inline test as block 53 in OnPlayedMatch, with no null guard, so entry 50 must
            // exist.
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo) && !IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
            {
                if (achievementInfo.TournamentPlace == 1)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }

            //Achievement - 12
            achievement = achievementsManager.AchievementsRoot[11];
            // The third-place entries 12 and 52 are independent of the first-place ones, so a
            // single event can only complete from one of the two groups.
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if(achievementInfo.TournamentPlace == 3)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 52
            achievement = achievementsManager.AchievementsRoot[51];
            // Inline test without null guard again: entry 51 must exist.
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo) && !IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
            {
                if (achievementInfo.TournamentPlace == 3)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }

            //Achievement - 38
            achievement = achievementsManager.AchievementsRoot[37];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (achievementInfo.TournamentPlace == 1)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 54
            achievement = achievementsManager.AchievementsRoot[53];
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo) && !IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
            {
                if (achievementInfo.TournamentPlace == 1)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }

            //Achievement - 42
            achievement = achievementsManager.AchievementsRoot[41];
            // 42 uses the same first-place condition as 11, 38 and the others and is completed in
            // the same event when its own filter allows.
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (achievementInfo.TournamentPlace == 1)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// All three entries, 40, 56 and 44, complete on the same result, WinTeamScore 3 with
        /// LostTeamScore 0; a 3 to 1 win completes none of them.
        /// </summary>
        private static void OnChampionshipPlaceScore(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 40
            var achievement = achievementsManager.AchievementsRoot[39];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (achievementInfo.WinTeamScore == 3 && achievementInfo.LostTeamScore == 0)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 56
            achievement = achievementsManager.AchievementsRoot[55];
            // Inline test without null guard: entry 55 must exist for this handler to run through.
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo) && !IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
            {
                if (achievementInfo.WinTeamScore == 3 && achievementInfo.LostTeamScore == 0)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 44
            achievement = achievementsManager.AchievementsRoot[43];
            if (achievement != null)
            {
                if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
                {
                    if (achievementInfo.WinTeamScore == 3 && achievementInfo.LostTeamScore == 0)
                    {
                        achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                    } 
                }
            }
        }

        /// <summary>
        /// Unlike most handlers, 18 and 19 pass only the competition-type filter before
        /// SetAchievementCurrentValue is called. The call therefore runs with UnlockedObjectsCount
        /// on every event, also after the achievement is completed.
        /// </summary>
        private static void OnCheckBalls(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 18
            var achievement = achievementsManager.AchievementsRoot[17];
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo))
            {
                // This call takes the difficulty level but no gender, unlike CompleteAchievement,
                // and it runs before the completed check.
                achievementsManager.SetAchievementCurrentValue(achievement, achievementInfo.DifficultyLevel, achievementInfo.UnlockedObjectsCount);

                if (!IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    // achievement.Value serves as the target: with Value 10, a count of 10 or more
                    // completes it, and a count of 9 leaves it open.
                    if (achievementInfo.UnlockedObjectsCount >= achievement.Value)
                    {
                       achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                    }
                }
            }
            //Achievement - 19
            achievement = achievementsManager.AchievementsRoot[18];
            // 19 receives the same count as 18, so with different Value targets the two complete
            // at different counts.
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo))
            {
                achievementsManager.SetAchievementCurrentValue(achievement, achievementInfo.DifficultyLevel, achievementInfo.UnlockedObjectsCount);

                if (!IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    if (achievementInfo.UnlockedObjectsCount >= achievement.Value)
                    {
                        achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                    }
                }
            }
        }

        /// <summary>
        /// Completes 26 on the first Facebook event that passes the filter; the same single-step
        /// pattern appears in the HowToPlay, MoreGames, NewStadium and Share handlers.
        /// </summary>
        private static void OnFacebook(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 26
            var achievement = achievementsManager.AchievementsRoot[25];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {      
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// Completes 24 on the first qualifying HowToPlay event.
        /// </summary>
        private static void OnHowToPlay(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 24
            var achievement = achievementsManager.AchievementsRoot[23];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// Completes 25 on the first qualifying MoreGames event.
        /// </summary>
        private static void OnMoreGames(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 25
            var achievement = achievementsManager.AchievementsRoot[24];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// 30 completes on the first qualifying talk, and counter 41 advances on every talk for an
        /// allowed competition type.
        /// </summary>
        private static void OnMotivationTalk(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 30
            var achievement = achievementsManager.AchievementsRoot[29];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 41
            achievement = achievementsManager.AchievementsRoot[40];
            // Only the competition-type filter guards counter 41. Unlike the other counters, it is
            // incremented on every talk even after completion, and CompleteAchievement runs again
            // whenever the increment call returns true.
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo))
            {
                if (achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// A new ball is handled exactly like a CheckBalls event, re-evaluating 18 and 19 against
        /// the UnlockedObjectsCount carried by this event.
        /// </summary>
        private static void OnNewBall(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            OnCheckBalls(achievementsManager, achievementInfo);
        }

        /// <summary>
        /// Completes 20 on the first qualifying NewStadium event.
        /// </summary>
        private static void OnNewStadium(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 20
            var achievement = achievementsManager.AchievementsRoot[19];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// Completes 7 only when GroupPlace is 1; any other GroupPlace in this event leaves it
        /// open.
        /// </summary>
        private static void OnPromotionFromGroup(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 7
            var achievement = achievementsManager.AchievementsRoot[6];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (achievementInfo.GroupPlace == 1)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// Reaching the final completes 10 and 50 together, each subject to its own
        /// competition-type list and completion flags.
        /// </summary>
        private static void OnPromotionToFinal(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 10
            var achievement = achievementsManager.AchievementsRoot[9];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 50
            achievement = achievementsManager.AchievementsRoot[49];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// Reaching the quarter-final completes 8, 48, 39 and 55, each under its own filter; no
        /// match or tournament field is read.
        /// </summary>
        private static void OnPromotionToQuaterFinal(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 8
            var achievement = achievementsManager.AchievementsRoot[7];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 48
            achievement = achievementsManager.AchievementsRoot[47];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 39
            achievement = achievementsManager.AchievementsRoot[38];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 55
            achievement = achievementsManager.AchievementsRoot[54];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// Reaching the semi-final completes 9, 49 and 43, each under its own filter and with no
        /// further condition.
        /// </summary>
        private static void OnPromotionToSemiFinal(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 9
            var achievement = achievementsManager.AchievementsRoot[8];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 49
            achievement = achievementsManager.AchievementsRoot[48];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 43
            achievement = achievementsManager.AchievementsRoot[42];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// 13 and 46 complete on any ace. 15 compares the ServeAceCount supplied by the caller with
        /// the entry's Value, and nothing is counted here. With Value 5, an event carrying count 5
        /// completes it and count 4 leaves it open.
        /// </summary>
        private static void OnServeAce(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 13
            var achievement = achievementsManager.AchievementsRoot[12];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 46
            achievement = achievementsManager.AchievementsRoot[45];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 15
            achievement = achievementsManager.AchievementsRoot[14];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if (achievement.Value <= achievementInfo.ServeAceCount)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// Completes 27 on the first qualifying Share event.
        /// </summary>
        private static void OnShare(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 27
            var achievement = achievementsManager.AchievementsRoot[26];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
        }

        /// <summary>
        /// Completes 22 only when AfterMatch is true; stats shown at any other time leave it open.
        /// </summary>
        private static void OnShownStats(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 22
            var achievement = achievementsManager.AchievementsRoot[21];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if(achievementInfo.AfterMatch)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// Each strike point advances both counter 31 and counter 32; each one is completed on its
        /// own when its increment call returns true.
        /// </summary>
        private static void OnStrikePoint(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 31
            var achievement = achievementsManager.AchievementsRoot[30];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if(achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
            //Achievement - 32
            achievement = achievementsManager.AchievementsRoot[31];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if(achievementsManager.IncrementAchievementValueAndCheckCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// 16 and 47 complete on any qualifying training event, while 17 also needs
        /// TrainingAllMaxed to be true.
        /// </summary>
        private static void OnTraining(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 16
            var achievement = achievementsManager.AchievementsRoot[15];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 47
            achievement = achievementsManager.AchievementsRoot[46];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
            }
            //Achievement - 17
            achievement = achievementsManager.AchievementsRoot[16];
            if (achievement.AvailableOnCompetitionTypeAndNotCompleted(achievementInfo))
            {
                if(achievementInfo.TrainingAllMaxed)
                {
                    achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                }
            }
        }

        /// <summary>
        /// Mirrors OnCheckBalls for entries 28 and 29. The manager's current value is set to
        /// UnlockedObjectsCount on every event that passes the competition-type filter, and the
        /// entry completes when Value is at most that count. For example, Value 3 with 3 unlocked
        /// teams completes.
        /// </summary>
        private static void OnCheckTeams(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            //Achievement - 28
            var achievement = achievementsManager.AchievementsRoot[27];
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo))
            {
                achievementsManager.SetAchievementCurrentValue(achievement, achievementInfo.DifficultyLevel, achievementInfo.UnlockedObjectsCount);

                if (!IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    // Written as Value <= count, which is the same test as the count >= Value form
                    // in OnCheckBalls.
                    if (achievement.Value <= achievementInfo.UnlockedObjectsCount)
                    {
                        achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                    }
                }
            }
            //Achievement - 29
            achievement = achievementsManager.AchievementsRoot[28];
            if (achievement.CheckAvailableOnCompetitionType(achievementInfo))
            {
                achievementsManager.SetAchievementCurrentValue(achievement, achievementInfo.DifficultyLevel, achievementInfo.UnlockedObjectsCount);

                if (!IsAchievementCompleted(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType))
                {
                    if (achievement.Value <= achievementInfo.UnlockedObjectsCount)
                    {
                        achievementsManager.CompleteAchievement(achievement, achievementInfo.DifficultyLevel, achievementInfo.GenderType);
                    }
                }
            }
        }

        /// <summary>
        /// A null entry yields false, so the block is skipped. Because &amp;&amp; short-circuits,
        /// CheckAvailableOnCompetitionType and IsAchievementCompleted are never reached with a null
        /// entry.
        /// </summary>
        private static bool AvailableOnCompetitionTypeAndNotCompleted(this Saveable.Achievement achievement, 
            AchievementInfo achievementInfo)
        {
            return achievement != null &&
                   achievement.CheckAvailableOnCompetitionType(achievementInfo) && !IsAchievementCompleted(achievement, 
                       achievementInfo.DifficultyLevel, achievementInfo.GenderType);
        }

        /// <summary>
        /// Reads completion from the entry's saved flags, which hold one flag per difficulty for
        /// men and one for women; with no saved record the achievement counts as not completed.
        /// Entries with CompletionOnDifficultyLevels false ignore the difficulty argument and read
        /// only the Hard flags. Such an entry counts as completed only when those flags are set,
        /// whatever level the event came from.
        /// </summary>
        private static bool IsAchievementCompleted(Saveable.Achievement achievement, DifficultyLevel difficultyLevel,
            GenderType? genderType)
        {
            if (achievement.SavedAchievement == null)
                return false; // achievement nie wystąpił jeszcze w przypadku SavedAchievement

            if (!achievement.CompletionOnDifficultyLevels)
            {
                // For BOTH, both the men and the women flag must be set. CompletedHard true with
                // CompletedHardWomen false gives false, so the entry stays open and keeps being
                // evaluated.
                if (achievement.Gender == Saveable.AchievementGender.BOTH)
                    return achievement.SavedAchievement.CompletedHard &&
                           achievement.SavedAchievement.CompletedHardWomen;
                // The men test comes first, so if both IsForMan and IsForWoman would hold, the men
                // flag decides. If neither holds, the result is false and the entry counts as open
                // for that gender.
                if (Saveable.AchievementsGenderExtension.IsForMan(achievement.Gender, genderType))
                    return achievement.SavedAchievement.CompletedHard;
                return Saveable.AchievementsGenderExtension.IsForWoman(achievement.Gender, genderType) &&
                       achievement.SavedAchievement.CompletedHardWomen;
            }

            // Same three-step gender test for each level, with each level reading its own pair of
            // flags.
            switch (difficultyLevel)
            {
                case DifficultyLevel.EASY:
                    if (achievement.Gender == Saveable.AchievementGender.BOTH)
                        return achievement.SavedAchievement.CompletedEasy &&
                               achievement.SavedAchievement.CompletedEasyWomen;
                    if (Saveable.AchievementsGenderExtension.IsForMan(achievement.Gender, genderType))
                        return achievement.SavedAchievement.CompletedEasy;
                    return Saveable.AchievementsGenderExtension.IsForWoman(achievement.Gender, genderType) &&
                           achievement.SavedAchievement.CompletedEasyWomen;
                case TeamsAndContenders.Single.DifficultyLevel.NORMAL:
                    if (achievement.Gender == Saveable.AchievementGender.BOTH)
                        return achievement.SavedAchievement.CompletedNormal &&
                               achievement.SavedAchievement.CompletedNormalWomen;
                    if (Saveable.AchievementsGenderExtension.IsForMan(achievement.Gender, genderType))
                        return achievement.SavedAchievement.CompletedNormal;
                    return Saveable.AchievementsGenderExtension.IsForWoman(achievement.Gender, genderType) &&
                           achievement.SavedAchievement.CompletedNormalWomen;
                case TeamsAndContenders.Single.DifficultyLevel.HARD:
                    if (achievement.Gender == Saveable.AchievementGender.BOTH)
                        return achievement.SavedAchievement.CompletedHard &&
                               achievement.SavedAchievement.CompletedHardWomen;
                    if (Saveable.AchievementsGenderExtension.IsForMan(achievement.Gender, genderType))
                        return achievement.SavedAchievement.CompletedHard;
                    return Saveable.AchievementsGenderExtension.IsForWoman(achievement.Gender, genderType) &&
                           achievement.SavedAchievement.CompletedHardWomen;
                default:
                    // A difficulty outside EASY, NORMAL and HARD counts as not completed, so the
                    // callers go on to evaluate the entry.
                    return false;
            }
        }

        private static void OnUnlockedTeam(AchievementsManager achievementsManager, AchievementInfo achievementInfo)
        {
            // An unlocked team is handled exactly like a CheckTeams event, re-evaluating 28 and 29
            // against this event's UnlockedObjectsCount.
            OnCheckTeams(achievementsManager, achievementInfo);
        }

        /// <summary>
        /// An entry with no CompetitionTypes list or an empty one is available everywhere. An event
        /// without a CompetitionType also passes a non-empty list. Otherwise the entry is available
        /// only if the list holds the event's type: a list containing only A rejects an event of
        /// type B.
        /// </summary>
        private static bool CheckAvailableOnCompetitionType(this Saveable.Achievement achievement, AchievementInfo achievementInfo)
        {
            if (achievement.CompetitionTypes != null && achievement.CompetitionTypes.Count>0)
            {
                if (achievementInfo.CompetitionType != null)
                {
                    // FirstOrDefault compared with null serves as an existence test, and the first
                    // matching list item is enough; .Value is safe because the null case was
                    // handled just above.
                    return achievement.CompetitionTypes.FirstOrDefault(x => x.CompetitionType == achievementInfo.CompetitionType.Value) != null;
                }
            }
            return true;
        }
    }
}
