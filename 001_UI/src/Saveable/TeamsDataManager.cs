/*
 * Loads every team once at construction and answers lookups by Id, by gender and by competition.
 * Team lists are sorted by the name in the current language.
 */
using System;
using System.Collections.Generic;
using Core.Attributes;
using Core.Collections;
using Development.Logging;
using Gender;
using Localization;
using Rules;
using Saveable;
using System.Linq;

namespace Saveable
{
    [CoreRegister]
    public class TeamsDataManager
    {
        private readonly TeamList _teams;

        /// <summary>
        /// A loading failure is logged and leaves _teams null.
        /// </summary>
        public TeamsDataManager()
        {
            try
            {
                _teams = TeamList.LoadAllTeams();
            }
            catch (Exception e)
            {
                CoreLogger.Log(this, $"Exception occur during TeamsDataManager.Constructor: {e}", LogLevel.Error);
            }
        }

        public TeamInfo GetTeam(int id)
        {
            return _teams.Teams.GetIfExists(id);
        }

        /// <summary>
        /// Names are compared in Polish when the game language is PL, and in English otherwise.
        /// </summary>
        public List<TeamInfo> GetInternationalTeams(GenderType genderType)
        {
            var sorted = _teams.InternationalTeams.Where(t=>t.GenderType == genderType).ToList()
                .OrderBy(x => LanguagesManager.CurrentLanguage == GameLanguage.PL ? x.PolishName : x.EnglishName)
                .ToList();
            return sorted;
        }

        public List<TeamInfo> GetTeamByCompetitionType(CompetitionType competitionType, GenderType genderType)
        {
            // Multiplayer quick match uses the same team pool as quick match, so
            // QuickMatchMultiplayer is looked up as QuickMatch.
            competitionType =
                competitionType == CompetitionType.QuickMatchMultiplayer ? CompetitionType.QuickMatch : competitionType;
            return _teams.InternationalTeams.FindAll(x => x.GetCompetitionForType(competitionType) != null && x.GenderType == genderType)
                .OrderBy(c => LanguagesManager.CurrentLanguage == GameLanguage.PL ? c.PolishName : c.EnglishName)
                .ToList();
        }

        /// <summary>
        /// Builds a new list on each call, so callers may change it without touching the loaded
        /// dictionary.
        /// </summary>
        public List<TeamInfo> AllTeams
        {
            get
            {
                return new List<TeamInfo>(_teams.Teams.Values);
            }
        }
    }
    
}
