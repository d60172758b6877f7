/*
 * Plain team data (ids, Polish and English names, flag, four skill levels, costume colors and
 * players) with helpers for the localized name, a percentage strength and lookup by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class Team {
    #region VARIABLES
    public int Pr_TeamId { get; set; }
    public int Pr_MatchTeamId { get; set; }
    public string Pr_NamePL { get; set; }
    public string Pr_NameENG { get; set; }
    public string Pr_FlagName { get; set; }
    public int Pr_DefenceLvl { get; set; }
    public int Pr_AttackLvl { get; set; }
    public int Pr_ServeLvl { get; set; }
    public int Pr_BlockLvl { get; set; }
    public TeamCostumeColors Pr_Costume { get; set; }
    public List<Player> Pr_Players { get; set; }
    #endregion
    #region CONSTRUCTORS
    public Team() {
        Pr_Costume = new TeamCostumeColors();
    }
    #endregion
    #region METHODS
    public string GetNameByCurrLanguage() {
        En_GameLanguage language = GameHelper.GetGameLanguage();
        // Any language other than PL falls back to the English name.
        if (language == En_GameLanguage.PL) {
            return Pr_NamePL;
        }
        return Pr_NameENG;
    }
    public int TeamWeight() {
        float skillsSum = (float)(Pr_DefenceLvl + Pr_AttackLvl + Pr_BlockLvl + Pr_ServeLvl);
        float skillsMaxSum = 24f;
        // The four levels are summed and divided by 24, then taken as a whole percent. For
        // example, 3+4+2+3 = 12 gives 12/24*100 = 50. The cast truncates, so a sum of 13 gives 54,
        // and sums above 24 exceed 100.
        int teamWeigth = (int)((skillsSum/ skillsMaxSum)*100);
        return teamWeigth;
    }
    public static Team FindTeamById(List<Team> vrpTeamList, int vrpTeamId){
        // List.Find returns the first matching team, or null when no team has the id.
        return vrpTeamList.Find(x => x.Pr_TeamId == vrpTeamId);
    }
    #endregion
}
