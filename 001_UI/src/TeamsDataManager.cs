/*
 * A persistent singleton that loads every team once and answers team queries. Awake discards any
 * extra instance, keeps the survivor across scenes, and loads all teams. When the last version
 * code is non-zero and below 1050002, it also runs a one-time conversion that copies player names
 * from the Team records returned by TeamDataLoader into each team's saved edits. Lookups use the
 * id dictionary, and list queries are ordered by the team name for the current language.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TeamsDataManager : MonoBehaviour {

    private TeamListXml vrcTeamsXml;

    private void Awake() {
        // The result includes this instance, so more than one means another manager already
        // exists. The new one is destroyed before loading anything.
        TeamsDataManager[] xArr = FindObjectsOfType<TeamsDataManager>();
        if (xArr != null && xArr.Length > 1) {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        vrcTeamsXml = TeamListXml.LoadAllTeams();

        if (VersionInfoHandler.GetLastVersionCode() < 1050002 && VersionInfoHandler.GetLastVersionCode() != 0) {
            ConvertOldTeamsIfCan();
        }
    }

    public bool IsAnyTeamModified() {
        return vrcTeamsXml.Pr_Teams.Any(t => t.Value.WasModified());
    }

    /// <summary>
    /// Each team resets its players and saves immediately.
    /// </summary>
    public void ResetDefaults() {
        foreach (var xTeam in vrcTeamsXml.Pr_Teams) {
            xTeam.Value.RestoreDefaults();
        }
    }

    public TeamInfoScript GetTeamViaId(long vrpId) {
        if (vrcTeamsXml.Pr_Teams.ContainsKey(vrpId)) {
            return vrcTeamsXml.Pr_Teams[vrpId];
        }
        return null;
    }

    public List<TeamInfoScript> GetInternationalTeams() {
        En_GameLanguage vrlGameLanguage = GameHelper.GetGameLanguage();

        // For languages other than POL and ENG, the manager's own id-sorted list is returned, not
        // a copy; for those two a new list is built.
        List<TeamInfoScript> xTeams = vrcTeamsXml.Pr_InternationalTeams;

        //order by language we are using
        if (vrlGameLanguage == En_GameLanguage.POL) {
            xTeams = xTeams.OrderBy(x => x.Pr_NamePl).ToList();
        }
        if (vrlGameLanguage == En_GameLanguage.ENG) {
            xTeams = xTeams.OrderBy(x => x.Pr_NameEng).ToList();
        }
        return xTeams;
    }

    /// <summary>
    /// FindAll always yields a new list, so callers may change it freely.
    /// </summary>
    public List<TeamInfoScript> GetTeamByCompetitionType(En_TeamCompetitionType vrpCompetitionType) {
        //search all
        List<TeamInfoScript> xTeams = vrcTeamsXml.Pr_InternationalTeams.FindAll((x) => {
            return x.GetCompetitionForType(vrpCompetitionType) != null;
        });

        En_GameLanguage vrlGameLanguage = GameHelper.GetGameLanguage();
        //order by language we are using
        if (vrlGameLanguage == En_GameLanguage.POL) {
            xTeams = xTeams.OrderBy(x => x.Pr_NamePl).ToList();
        }
        if (vrlGameLanguage == En_GameLanguage.ENG) {
            xTeams = xTeams.OrderBy(x => x.Pr_NameEng).ToList();
        }

        return xTeams;
    }

    /// <summary>
    /// The copy follows the dictionary's enumeration order, not the sorted list.
    /// </summary>
    public List<TeamInfoScript> GetAllTeams() {
        return new List<TeamInfoScript>(vrcTeamsXml.Pr_Teams.Values);
    }

    #region Conversion for old teams

    private void ConvertOldTeamsIfCan() {
        // The GameHelper flag is set only after every team is processed, so a completed conversion
        // never runs twice.
        if (GameHelper.GetTeamConversionMade() == false) {
            //load old teams
            List<Team> xOldTeams = TeamDataLoader.LoadTeamsDataFromXML();
            TeamPlayersLoader.LoadPlayerNames(ref xOldTeams);

            foreach (Team xTeam in xOldTeams) {
                TeamInfoScript xGetTeam = GetTeamViaId(xTeam.Pr_TeamId);
                // Pr_Players is keyed by player id, so index i looks up the player whose id equals
                // i.
                for (int i = 0; i < xTeam.Pr_Players.Count; i++) {
                    Player xOldPlayer = xTeam.Pr_Players[i];
                    PlayerInfoScript xPlayer = xGetTeam.Pr_Players[i];
                    if (!xOldPlayer.Pr_Name.Equals(xPlayer.Pr_Name)) {
                        //change name in team
                        xPlayer.Pr_Name = xOldPlayer.Pr_Name;
                        // This records the name in the saved data. SaveAllChanges then writes each
                        // team once, after its whole loop.
                        xGetTeam.OnPlayerNameChanged(xPlayer);
                    }
                }
                xGetTeam.SaveAllChanges();
            }

            GameHelper.SetTeamConversionMade(true);
        }

    }
    #endregion
}
