/*
 * Turns game state into category/action/label/value events and sends each one through
 * GAHelper.ReportEvent. Its inputs include products, difficulty, team names, set lengths, save
 * data and tournament results. Many methods are extension methods, so callers write, for example,
 * difficulty.ReportQuickMatchDifficulty() or setLength.ReportTournamentSetLength(). Enum and
 * numeric settings become fixed label texts through switch helpers (LengthLabel, DifficultyLabel),
 * and an unmapped value yields an empty label instead of an error. The class keeps no state of its
 * own. Methods that read CurrentGame.Value or CurrentCompetition.Value need an active competition
 * in the save manager.
 */
using Rules;
using Saveable;
using Tournament;
using TeamsAndContenders.Single;
using UI;
using UI.MoreGames;

namespace Analytics
{
    public static class ReportHelper
    {
        

        public static void ReportChangeEffect(IVirtualProduct effect)
        {
            // The product id goes in the label slot with no value; effect is dereferenced
            // directly, so it must not be null.
            GAHelper.ReportEvent(GAHelper.CategoryGameSettings,
                GAHelper.ActionChangeEffect,
                effect.ProductId
            );
        }

        /*
         * MoreGames
         */

        public static void ReportMoreGamesButtonClick()
        {
            // This overload records opening the other-games screen; the overload taking a
            // MoreGames value records which entry was chosen.
            GAHelper.ReportEvent(GAHelper.CategoryMoreGames,
                GAHelper.ActionOpen
            );
        }

        public static void ReportMoreGamesButtonClick(MoreGames moreGames)
        {
            string label = string.Empty;

            // An enum value not listed here leaves the label empty, and the event is still sent
            // with that empty label.
            switch (moreGames)
            {
                case MoreGames.Defense39:
                    label = GAHelper.LabelD39;
                    break;
                case MoreGames.AnotherDream:
                    label = GAHelper.LabelAnotherDream;
                    break;
                case MoreGames.DocumentScanner:
                    label = GAHelper.LabelScanner;
                    break;
                case MoreGames.TappingDots:
                    label = GAHelper.LabelTappingDots;
                    break;
                case MoreGames.Bomber:
                    label = GAHelper.LabelBomber;
                    break;
            }
            
            GAHelper.ReportEvent(GAHelper.CategoryMoreGames,
                GAHelper.ActionOpenShop,
                label
            );
        }

        /*
         * Application Events
         */

        public static void ReportTutorialCompleted()
        {
            // Sent under the game-settings category with no label or value.
            GAHelper.ReportEvent(GAHelper.CategoryGameSettings,
                GAHelper.ActionTutorialCompleted
            );
        }


        /*
         * Payment
         */
        
        public static void ReportUnlockEffect(IVirtualProduct product)
        {
            // The product id fills the label and its price fills the value slot; ReportUnlockBall
            // follows the same shape.
            GAHelper.ReportEvent(GAHelper.CategoryPayment,
                GAHelper.ActionUnlockEffect,
                product.ProductId,
                product.Pr_Price
            );
        }

        public static void ReportUnlockBall(IVirtualProduct product)
        {
            GAHelper.ReportEvent(GAHelper.CategoryPayment,
                GAHelper.ActionUnlockBall,
                product.ProductId,
                product.Pr_Price
            );
        }

        public static void ReportGetReward(int day)
        {
            // string.Format replaces the {0} in LabelDay, so day 3 produces the label text with 3
            // in place of the placeholder.
            string label = string.Format(GAHelper.LabelDay, day);
            
            GAHelper.ReportEvent(GAHelper.CategoryPayment,
                GAHelper.ActionEveryDayPointsGetReward,
                label
            );
        }


        public static void ReportTournamentDifficulty(this DifficultyLevel difficultyLevel)
        {
            // Extension on DifficultyLevel; the label comes from DifficultyLabel, so a level
            // outside EASY, NORMAL and HARD sends an empty label.
            GAHelper.ReportEvent(GAHelper.CategoryGameTournament,
                GAHelper.ActionDifficultyLvl,
                difficultyLevel.DifficultyLabel()
            );
        }


        /*
         * Tournament Correct Order Actions
         */

        public static void ReportEvent(string category, string action, string label = "", long value = 0)
        {
            // Forwards unchanged to GAHelper.ReportEvent, keeping the same defaults of an empty
            // label and a zero value.
            GAHelper.ReportEvent(category, action, label, value);
        }

        public static void ReportQuickMatchDifficulty(this DifficultyLevel difficulty)
        {
            GAHelper.ReportEvent(GAHelper.CategoryGameQuickMatch,
                GAHelper.ActionDifficultyLvl,
                difficulty.DifficultyLabel()
            );
        }


        /*
         * Ads
         */
        public static void ReportShowAds(bool popupShownFromBar)
        {
            // The label records where the popup was opened: the bar variant when popupShownFromBar
            // is true, the cash-shortage variant otherwise.
            string hide = popupShownFromBar ? GAHelper.LabelSourceBarMotivationTalk : GAHelper.LabelSourceCashMotivationTalk;
            
            GAHelper.ReportEvent(GAHelper.CategoryPayment,
                GAHelper.ActionShowAds,
                hide
            );
        }

        public static void ReportUnlockMotivationTalk(this GameSaveManager gameSaveManager)
        {
            // Any CompetitionType other than QuickMatch is labelled as a tournament.
            string label = gameSaveManager.CurrentGame.Value.CompetitionType == CompetitionType.QuickMatch
                ? GAHelper.LabelQuickMatch
                : GAHelper.LabelTournament;
            
            // The value is the virtual price looked up for the motivation-talk product id, so it
            // follows store data rather than a fixed number.
            GAHelper.ReportEvent(GAHelper.CategoryPayment,
                GAHelper.ActionUnlockMotivationTalk,
                label,
                VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id")
            );
        }

        public static void ReportUsedMotivationTalk()
        {
            GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                GAHelper.ActionUsedHelp,
                GAHelper.LabelMotivationTalk
            );
        }

        /*
         * Inne
         */
        
        public static void ReportPlayerChanges(this TeamChangeControllerInfo change)
        {
            // Counts only manual substitutions; for example, three changes of which one has
            // AutomaticChange set give a value of 2.
            int value = 0;

            foreach (var changeValue in change.PlayersToChanges)
            {
                if (changeValue.AutomaticChange == false)
                {
                    value++;
                }
            }
            // Nothing is sent when the list is empty or every change was automatic.
            if (value > 0)
            {
                GAHelper.ReportEvent(GAHelper.CategoryGameSettings,
                    GAHelper.ActionPlayerChanges,
                    "",
                    value);
            }
        }

        public static void ReportTeamsDistribution(this bool random)
        {
            // Extension on bool: true sends the random-draw label, false sends the official one.
            GAHelper.ReportEvent(GAHelper.CategoryGameTournament,
                GAHelper.ActionTeamDistribution,
                random ? GAHelper.LabelRandom : GAHelper.LabelOfficial
            );
        }

        public static void ReportSelectPlayerTeam(this string teamName, bool quickMatch = false)
        {
            // quickMatch defaults to false, so calls that omit it report under the tournament
            // category.
            GAHelper.ReportEvent(quickMatch ? GAHelper.CategoryGameQuickMatch : GAHelper.CategoryGameTournament,
                GAHelper.ActionSelectTeamPlayer,
                teamName
            );
        }

        public static void ReportUnlockChallenge(this GameSaveManager gameSaveManager)
        {
            // Same quick-match/tournament label choice as ReportUnlockMotivationTalk, with the
            // price looked up for the challenge product.
            var label = gameSaveManager.CurrentGame.Value.CompetitionType == CompetitionType.QuickMatch
                ? GAHelper.LabelQuickMatch
                : GAHelper.LabelTournament;
            GAHelper.ReportEvent(GAHelper.CategoryPayment,
                GAHelper.ActionUnlockChallange,
                label,
                VirtualStoreAssets.GetVirtualPriceOnProduct("challenge")
            );
        }

        public static void ReportSelectOpponentTeam(this string teamName)
        {
            // Always reported under the quick-match category.
            GAHelper.ReportEvent(GAHelper.CategoryGameQuickMatch,
                GAHelper.ActionSelectTeamOpponent,
                teamName
            );
        }

        public static void ReportUnlockTeam(TeamProduct product, string teamName)
        {
            // Uses the caller-supplied team name as the label instead of the product id, and the
            // product price as the value.
            GAHelper.ReportEvent(GAHelper.CategoryPayment,
                GAHelper.ActionUnlockTeam,
                teamName,
                product.Pr_Price
            );
        }

        public static void ReportTournamentSetLength(this int setLength)
        {
            // The set length becomes a label through LengthLabel; ReportQuickMatchSetLength
            // differs only in its category.
            GAHelper.ReportEvent(GAHelper.CategoryGameTournament,
                GAHelper.ActionMatchLength,
                LengthLabel(setLength)
            );
        }

        public static void ReportQuickMatchSetLength(this int setLength)
        {
            GAHelper.ReportEvent(GAHelper.CategoryGameQuickMatch,
                GAHelper.ActionMatchLength,
                LengthLabel(setLength)
            );
        }

        public static void ReportWonMatch(DifficultyLevel difficulty, int differenceScore)
        {
            // Won and lost reports share one shape and differ only in the action. The score
            // difference goes in the value slot, and a difficulty outside the three cases sends
            // nothing.
            switch (difficulty)
            {
                case DifficultyLevel.EASY:
                    GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                        GAHelper.ActionWinMatch,
                        GAHelper.LabelEasy,
                        differenceScore);
                    break;
                case DifficultyLevel.NORMAL:
                    GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                        GAHelper.ActionWinMatch,
                        GAHelper.LabelNormal,
                        differenceScore);
                    break;
                case DifficultyLevel.HARD:
                    GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                        GAHelper.ActionWinMatch,
                        GAHelper.LabelHard,
                        differenceScore);
                    break;
            }
        }

        public static void ReportLostMatch(DifficultyLevel difficulty, int differenceScore)
        {
            switch (difficulty)
            {
                case DifficultyLevel.EASY:
                    GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                        GAHelper.ActionLostMatch,
                        GAHelper.LabelEasy,
                        differenceScore);
                    break;
                case DifficultyLevel.NORMAL:
                    GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                        GAHelper.ActionLostMatch,
                        GAHelper.LabelNormal,
                        differenceScore);
                    break;
                case DifficultyLevel.HARD:
                    GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                        GAHelper.ActionLostMatch,
                        GAHelper.LabelHard,
                        differenceScore);
                    break;
            }
        }

        /*
         * Tournament Position
         */

        public static void ReportTournamentPlace(this TournamentManager tournamentManager, DifficultyLevel difficultyLevel)
        {
            if (tournamentManager.IsGameOver() == true)
            {
                return;
            }

            // The action carries the difficulty, for example the game-over text, a space, then the
            // hard label for DifficultyLevel.HARD.
            string action = GAHelper.ActionTournamentGameOver + " " + difficultyLevel.DifficultyLabel();
            string label = string.Empty;

            int playerTeamID = tournamentManager.CompetitionInfo.PlayerTeamId;
            TournamentMatchDaySaved finalMatch = tournamentManager.FinalMatch;
            TournamentMatchDaySaved thirdPlaceMatch = tournamentManager.ThirdPlaceMatch;
            bool inFinals = finalMatch.IsTeamInvolved(playerTeamID);
            bool inThirdPlace = thirdPlaceMatch.IsTeamInvolved(playerTeamID);

            // The final takes priority. A player in the completed final gets first or second, and
            // otherwise a completed third-place match gives third or fourth. If neither applies,
            // the label stays empty.
            if (inFinals && finalMatch.MatchCompleted)
            {
                label = finalMatch.IsTheWinner(playerTeamID)
                    ? GAHelper.LabelFirstPlace
                    : GAHelper.LabelSecondPlace;
            }
            else if (inThirdPlace && thirdPlaceMatch.MatchCompleted)
            {
                label = thirdPlaceMatch.IsTheWinner(playerTeamID) ? GAHelper.LabelThirdPlace : GAHelper.LabelFourthPlace;
            }

            GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                action,
                label
            );
        }

        /*
         * Labels
         */

        private static string LengthLabel(this int setLength)
        {
            // Only 12, 18 and 25 map to labels; any other length, for example 20, returns an empty
            // string.
            switch (setLength)
            {
                case 12:
                    return GAHelper.LabelShort;
                case 18:
                    return GAHelper.LabelMedium;
                case 25:
                    return GAHelper.LabelRealistic;
            }

            return string.Empty;
        }

        public static string DifficultyLabel(this DifficultyLevel level)
        {
            switch (level)
            {
                case DifficultyLevel.EASY:
                    return GAHelper.LabelEasy;
                case DifficultyLevel.NORMAL:
                    return GAHelper.LabelNormal;
                case DifficultyLevel.HARD:
                    return GAHelper.LabelHard;
            }
            return string.Empty;
        }

        public static void ReportTournamentMatchStarted(this GameSaveManager gameSaveManager, TournamentManager tournamentManager)
        {
            // Quick matches produce no tournament-match event.
            if (gameSaveManager.CurrentCompetition.Value.CompetitionType == CompetitionType.QuickMatch)
            {
                return;
            }
            
            string label = "";
            
            // The stage definition looked up by id supplies the phase. The saved current stage is
            // needed to locate the final-stage matches.
            int currentStageId = gameSaveManager.CurrentCompetition.Value.Tournament.CurrentStageId;
            TournamentStage stage = gameSaveManager.CurrentCompetition.Value.Tournament.Tournament.GetStageById(currentStageId);
            TournamentStageSaved currentStage = gameSaveManager.CurrentCompetition.Value.Tournament.GetCurrentStage();
            TournamentPhase phase = stage.Phase;
            switch (phase)
            {
                // The group phase and all three round phases share the group label.
                case TournamentPhase.Group:
                case TournamentPhase.RoundFirst:
                case TournamentPhase.RoundSecond:
                case TournamentPhase.RoundThird:
                    label = GAHelper.LabelGroup;
                    break;
                case TournamentPhase.Playoffs:
                    label = GAHelper.LabelPlayoffs;
                    break;
                case TournamentPhase.Quarterfinals:
                    label = GAHelper.LabelQuarterfinals;
                    break;
                case TournamentPhase.Semifinals:
                    label = GAHelper.LabelSemifinals;
                    break;
                // The final stage holds two matches, and the label names the first one not yet
                // completed, third place before the final. If both are completed, the label stays
                // empty.
                case TournamentPhase.Final:
                    TournamentMatchDaySaved thirdPlace = tournamentManager.GetThirdPlaceMatch(currentStage);
                    TournamentMatchDaySaved final = tournamentManager.GetFinalMatch(currentStage);

                    if (thirdPlace.MatchCompleted == false)
                    {
                        label = GAHelper.LabelThirdPlace;
                    }
                    else if (final.MatchCompleted == false)
                    {
                        label = GAHelper.LabelFinal;
                    }
                    break;
            }

            GAHelper.ReportEvent(GAHelper.CategoryTournamentMatch,
                GAHelper.ActionStarted,
                label
            );
        }

        public static void ReportGameOver(DifficultyLevel difficultyLevel)
        {
            // Uses the same action text as ReportTournamentPlace, paired with the playoff-defeat
            // label.
            GAHelper.ReportEvent(GAHelper.CategoryGameStats,
                GAHelper.ActionTournamentGameOver + " " + difficultyLevel.DifficultyLabel(),
                GAHelper.LabelDefeatPlayoffs
            );
        }

        public static void ReportChangeBall(IVirtualProduct virtualProduct)
        {
            // Same shape as ReportChangeEffect: the product id as the label under game settings.
            GAHelper.ReportEvent(GAHelper.CategoryGameSettings,
                GAHelper.ActionChangeBall,
                virtualProduct.ProductId
            );
        }
    }
}
