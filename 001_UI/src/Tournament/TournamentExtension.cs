/*
 * Maps a tournament phase to the scene to show for it, with one mapping per competition. The two
 * CEV mappings differ only for Playoffs. Both throw on any phase they do not list, such as
 * QuickMatch. The Nations Cup mapping ignores the phase. The World Championship 2018 mapping sends
 * its round phases to the table, chooses the playoffs scene by gender, and returns
 * BeforeMatchSummary for unlisted phases instead of throwing.
 */
using System;
using Gender;
using UI;

namespace Tournament
{
    public static class TournamentExtension
    {
        public static SceneName GetLastSceneNameForCEV(this TournamentPhase vrpPhase)
        {
            switch (vrpPhase)
            {
                case TournamentPhase.Group:
                    return SceneName.Table;
                case TournamentPhase.Playoffs:
                    return SceneName.Playoffs;
                case TournamentPhase.Quarterfinals:
                    return SceneName.MatchList;
                case TournamentPhase.Semifinals:
                    return SceneName.SemiFinal;
                case TournamentPhase.Final:
                    return SceneName.Final;
                default:
                    throw new Exception("Scene not found.");
            }
        }

        public static SceneName GetLastSceneNameForCEVWomen(this TournamentPhase phase)
        {
            switch (phase)
            {
                case TournamentPhase.Group:
                    return SceneName.Table;
                case TournamentPhase.Playoffs:
                    return SceneName.WomenPlayoffs;
                case TournamentPhase.Quarterfinals:
                    return SceneName.MatchList;
                case TournamentPhase.Semifinals:
                    return SceneName.SemiFinal;
                case TournamentPhase.Final:
                    return SceneName.Final;
                default:
                    throw new Exception("Scene not found.");
            }
        }

        public static SceneName GetLastSceneNameForNationsCup(this TournamentPhase phase)
        {
            // Every phase leads to the bracket scene.
            return SceneName.TournamentBracket;
        }

        public static SceneName GetLastSceneNameForWorldChampionship2018(this TournamentPhase phase)
        {
            switch (phase)
            {
                case TournamentPhase.Group:
                case TournamentPhase.RoundFirst:
                case TournamentPhase.RoundSecond:
                case TournamentPhase.RoundThird:
                    return SceneName.Table;
                case TournamentPhase.Playoffs:
                    // The gender is the scene parameter stored under "currentGender", cast to
                    // GenderType. MEN selects Playoffs, and any other value selects WomenPlayoffs.
                    GenderType gender = (GenderType)CoreSceneManager.GetParam("currentGender");
                    return gender == GenderType.MEN ? SceneName.Playoffs : SceneName.WomenPlayoffs;
                case TournamentPhase.Quarterfinals:
                    return SceneName.MatchList;
                case TournamentPhase.Semifinals:
                    return SceneName.SemiFinal;
                case TournamentPhase.Final:
                    return SceneName.Final;
                default:
                    return SceneName.BeforeMatchSummary;
            }
        }
    }
}
