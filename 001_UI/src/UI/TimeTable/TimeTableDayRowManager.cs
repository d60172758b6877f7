/*
 * Builds one day's block of the timetable: an optional group heading, a date line that may be
 * prefixed by the day's stadium names, and one match row per match. TimeTableManager calls Init
 * with the day's slice of matches and itself. Each spawned TimeTableMatchRowManager receives that
 * manager and a row index counted from zero within this day.
 */
using System;
using System.Collections.Generic;
using Core;
using Localization;
using Rules;
using Saveable;
using UnityEngine;
using UnityEngine.UI;
using Resources.ResourcesManagement;
using Resources;
using System.Globalization;

namespace UI.TimeTable
{
    public class TimeTableDayRowManager : CoreBehaviour
    {
        [SerializeField]        
        private Text _groupName;
        [SerializeField]        
        private Text _matchCityDate;
        [SerializeField]        
        private GameObject _groupNameObj;
        [SerializeField]        
        private GameObject _matchesContent;
        [SerializeField]        
        private GameObject _matchRowPrefab;

        private TimeTableManager _timeTableManager;
        
        /// <summary>
        /// group is null for stages without groups, which hides the heading object; otherwise the
        /// heading is the uppercased translation of the GROUP key, a space, and the group's name
        /// looked up by its id.
        /// </summary>
        public void Init(List<TournamentMatchDay> matchesPerDay, TournamentGroupSaved group, DateTime matchDate, TimeTableManager timeTableManager)
        {
            _timeTableManager = timeTableManager;
            var competitionType = _timeTableManager.TournamentManager.CompetitionInfo.CompetitionType;

            _groupNameObj.SetActive(group != null);
            if(group != null)
            {
                _groupName.text = _timeTableManager.GameTranslator.Translate("GROUP").ToUpper() + " " + _timeTableManager.TournamentManager.TournamentData.GetGroupById(group.GroupId).GroupName;
            }
            // Polish picks the pl culture and every other language en-US, so the dddd pattern
            // gives the weekday name in that language before the dd.MM.yyyy date.
            string cultureName = LanguagesManager.CurrentLanguage == GameLanguage.PL ? "pl" : "en-US";

            string cityMatch = matchDate.ToString("dddd dd.MM.yyyy", CultureInfo.CreateSpecificCulture(cultureName));
            // Stadium names are added only for competition types the extension allows; the whole
            // line is uppercased either way.
            if (CompeTitionTypeExtension.CanDisplayStadiumName(competitionType))
            {
                var stadiumCityName = GetDisplayCity(matchesPerDay, _timeTableManager.GameTranslator);
                _matchCityDate.text = (stadiumCityName + " | " + cityMatch).ToUpper();
            }
            else
                _matchCityDate.text = cityMatch.ToUpper();

            InitPrefabs(matchesPerDay);
        }

        private void InitPrefabs(List<TournamentMatchDay> matchesPerDay)
        {
            int rowId = 0;
            foreach (var match in matchesPerDay)
            {
                GameObject tableRow = Instantiate(_matchRowPrefab);
                tableRow.transform.SetParent(_matchesContent.transform, false);

                TimeTableMatchRowManager timeTableRowManager = tableRow.GetComponent<TimeTableMatchRowManager>();
                timeTableRowManager.Init(match, rowId, _timeTableManager);
                rowId++;
            }
        }

        /// <summary>
        /// Translates each match's stadium tag and keeps only the first occurrence of each name, in
        /// order. For example, matches at A, A, B give "A / B", and an empty list gives an empty
        /// string.
        /// </summary>
        private string GetDisplayCity(List<TournamentMatchDay> matches, GameTranslator gameTranslator)
        {
            var allMatchesTexts = new List<string>();
            foreach (var match in matches)
            {
                var translatedStadiumName = gameTranslator.Translate(match.StadiumTag);
                if (!allMatchesTexts.Contains(translatedStadiumName))
                {
                    allMatchesTexts.Add(translatedStadiumName);
                }
            }

            return string.Join(" / ", allMatchesTexts.ToArray());
        }
    }
}
