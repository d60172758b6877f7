/*
 * Builds one day block of the timetable: a header with an optional group name and the date,
 * optionally prefixed by that day's cities, followed by one match row per match. TimeTableManager
 * calls Init with the matches of one day, and of one group when the stage has groups. Each row
 * gets its position within the day as its row id, which it uses for alternating backgrounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimeTableDayRowManager : MonoBehaviour {

    public Text GroupName;
    public Text MatchCityDate;
    public GameObject GroupNameObj;
    public GameObject MatchRowPrefab;
    public GameObject MatchesContent;

    TimeTableManager vrcTableManager;

    public void Init(List<TournamentMatchDay> vrpMatchesPerDay, TournamentGroupSaved vrpGroup, DateTime vrpDate, TimeTableManager vrpTableManager) {
        vrcTableManager = vrpTableManager;
        TournamentManager vrlTournamentMgr = vrpTableManager.Pr_TournamentManager;
        TextManager vrlTextManager = SceneLoader.GetParams("keyTextManager") as TextManager;
        En_TeamCompetitionType vrlCompetitionType = vrlTournamentMgr.Pr_CompetitionInfo.Pr_CompetitionType;

        // The group label is hidden for stages without groups, where vrpGroup is null.
        GroupNameObj.SetActive(vrpGroup != null);

        string vrlGroupString = string.Empty;
        string vrlDateString = string.Empty;
        if (vrpGroup != null) {
            // Localized group word in upper case, directly followed by the group's name with no
            // separator.
            vrlGroupString = vrlTextManager.Get("Grupa").ToUpper() + vrlTournamentMgr.Pr_TournamentData.GetGroupById(vrpGroup.Pr_GroupId).Pr_GroupName;
            GroupName.text = vrlGroupString;
        }

        // Game language value 0 selects the Polish culture, every other value US English.
        string vrlCultureName = (int)GameHelper.GetGameLanguage() == 0 ? "pl" : "en-US";
        // Full weekday name followed by zero-padded day.month.year, with the weekday in the chosen
        // culture's language.
        vrlDateString = vrpDate.ToString("dddd dd.MM.yyyy", CultureInfo.CreateSpecificCulture(vrlCultureName));

        // City prefix only for competition types that allow stadium names, giving e.g. "CITY A /
        // CITY B | WEEKDAY DD.MM.YYYY".
        if (vrlCompetitionType.CanDisplayStadiumName()) {
            string vrlDisplayCity = GetDisplayCity(vrpMatchesPerDay, vrlTextManager);
            MatchCityDate.text = (vrlDisplayCity + " | " + vrlDateString).ToUpper();
        }
        else {
            MatchCityDate.text = vrlDateString.ToUpper();
        }

        InitPrefabs(vrpMatchesPerDay);
    }

    private void InitPrefabs(List<TournamentMatchDay> vrpMatchesPerDay) {
        // Row id restarts at 0 for each day, so the first match of every day gets the same
        // shading.
        int vrlDayRowId = 0;
        foreach (TournamentMatchDay vrlMatch in vrpMatchesPerDay) {
            GameObject vrlGameObject = Instantiate(MatchRowPrefab);
            vrlGameObject.transform.SetParent(MatchesContent.transform, false);
            TimeTableMatchRowManager vrlTableRow = vrlGameObject.GetComponent<TimeTableMatchRowManager>();
            vrlTableRow.Init(vrlMatch, vrlDayRowId, vrcTableManager);
            vrlDayRowId++;
        }
    }

    /// <summary>
    /// Joins distinct localized stadium names in first-seen order; two matches at one stadium name
    /// give one entry, and an empty list gives an empty string.
    /// </summary>
    private string GetDisplayCity(List<TournamentMatchDay> vrpMatches, TextManager vrpTextManager) {
        TournamentManager vrlTournamentMgr = vrcTableManager.Pr_TournamentManager;
        string vrlReturn = string.Empty;

        List<string> vrlSeenStadiums = new List<string>();
        foreach (TournamentMatchDay vrlMatch in vrpMatches) {
            int vrlMatchId = vrlMatch.Pr_MatchId;
            string vrlStadiumTag = vrlMatch.Pr_StadiumTag;
            string vrlCityName = vrpTextManager.Get(vrlStadiumTag);
            if (!vrlSeenStadiums.Contains(vrlCityName)) {
                vrlSeenStadiums.Add(vrlCityName);
            }
        }

        vrlReturn = string.Join(" / ", vrlSeenStadiums.ToArray());

        return vrlReturn;
    }

}
