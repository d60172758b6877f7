/*
 * Holds one team loaded from bundled XML and merges it with that team's saved edits. Init must run
 * after deserialization: it turns the uniform hex strings into colors, builds an id-keyed player
 * dictionary from the bundled list, and loads saved data under the key "Team" plus the id. If
 * there is no saved result, one is created from this team; otherwise saved names and starting
 * positions flagged as modified are copied onto the in-memory players. Edits are recorded through
 * OnPlayerNameChanged or OnPlayerStartingPositionChanged and reach storage only through
 * SaveAllChanges, while RestoreDefaults copies the bundled values back and saves at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;


[XmlRootAttribute("team")]
public class TeamInfoScript {

    public TeamInfoScript() {

    }

    /// <summary>
    /// Pr_Id must already be set because it forms the save key, so a team with id 3 loads "Team3".
    /// Pr_Colors and Pr_PlayersListOrig are dereferenced here, so both must have come from the XML.
    /// </summary>
    public void Init() {
        Pr_Colors.InitColors();
        InitDictionaryPlayers();

        Pr_Saving = new SaveDataXml<TeamInfoSavedScript>("Team" + Pr_Id);
        Pr_Saving.Load();

        // A null result means the load produced nothing. A fresh saved object is then seeded from
        // this team's starting data, and there is nothing to apply to the players.
        if (Pr_Saving.Pr_Result == null) {
            Pr_Saving.Pr_Result = new TeamInfoSavedScript();
            Pr_Saving.Pr_Result.InitWithStartingData(this);
        } else {
            Pr_Saving.Pr_Result.Init();
            OnSavedDataLoaded();
        }
    }

    /// <summary>
    /// The dictionary is only created if absent, and existing keys are never replaced. A duplicate
    /// id in the bundled list keeps the first player. Each entry is a new PlayerInfoScript
    /// constructed from the bundled one.
    /// </summary>
    private void InitDictionaryPlayers() {
        if (Pr_Players == null) {
            Pr_Players = new Dictionary<long, PlayerInfoScript>();
        }
        foreach (var xPlayer in Pr_PlayersListOrig) {
            if (!Pr_Players.ContainsKey(xPlayer.Pr_Id)) {
                Pr_Players.Add(xPlayer.Pr_Id, new PlayerInfoScript(xPlayer));
            }
        }
    }

    /// <summary>
    /// The first flag passed to AddOrChangePlayer is set for a name change, and the second for a
    /// starting position change. Reapplying the saved players syncs memory, but nothing is written
    /// to storage until SaveAllChanges runs.
    /// </summary>
    public void OnPlayerNameChanged(PlayerInfoScript vrpPlayer) {
        Pr_Saving.Pr_Result.AddOrChangePlayer(vrpPlayer, true, false);
        OnSavedDataLoaded();
    }

    public void OnPlayerStartingPositionChanged(PlayerInfoScript vrpPlayer) {
        Pr_Saving.Pr_Result.AddOrChangePlayer(vrpPlayer, false, true);
        OnSavedDataLoaded();
    }

    /// <summary>
    /// The in-memory players are reset from the bundled list before the saved data is cleared.
    /// Unlike the edit handlers, this writes to storage immediately.
    /// </summary>
    public void RestoreDefaults() {
        foreach (var xPlayer in Pr_PlayersListOrig) {
            var xMemoryPlayer = GetPlayerWithId(xPlayer.Pr_Id);
            xMemoryPlayer.SetValuesFrom(xPlayer);
        }
        Pr_Saving.Pr_Result.RestoreDefaults();
        Pr_Saving.Save();
    }

    /// <summary>
    /// The dictionary holds copies built from the bundled players, so the editable values are
    /// compared rather than the references.
    /// </summary>
    public bool WasModified() {
        foreach (var xPlayer in Pr_PlayersListOrig) {
            var xMemoryPlayer = GetPlayerWithId(xPlayer.Pr_Id);
            // A bundled player with no entry in the dictionary also counts as a modification. The
            // static Equals handles a null starting position on either side.
            if (xMemoryPlayer == null || xMemoryPlayer.Pr_Name != xPlayer.Pr_Name
                || !Equals(xMemoryPlayer.Pr_StartingPosition, xPlayer.Pr_StartingPosition)) {
                return true;
            }
        }
        return false;
    }

    public void SaveAllChanges() {
        Pr_Saving.Save();
    }

    #region Private Methods

    /// <summary>
    /// Only fields flagged as modified overwrite the in-memory player; a saved id with no matching
    /// player gives null here and is skipped.
    /// </summary>
    private void OnSavedDataLoaded() {
        foreach (var xPlayer in Pr_Saving.Pr_Result.Pr_Players) {
            var xMemoryPlayer = GetPlayerWithId(xPlayer.Pr_Id);
            if (xMemoryPlayer == null) {
                continue;
            }
            if (xPlayer.Pr_NameModified) {
                xMemoryPlayer.Pr_Name = xPlayer.Pr_Name;
            }
            if (xPlayer.Pr_StartingPositionModified) {
                xMemoryPlayer.Pr_StartingPosition = xPlayer.Pr_StartingPosition;
            }
        }
    }

    #endregion

    #region Accessing Values

    /// <summary>
    /// Returns null for an unknown id. Pr_Players exists only after Init has run.
    /// </summary>
    public PlayerInfoScript GetPlayerWithId(long vrpId) {
        if (Pr_Players.ContainsKey(vrpId)) {
            return Pr_Players[vrpId];
        }
        return null;
    }

    /// <summary>
    /// Only Polish gets Pr_NamePl; every other language falls back to the English name.
    /// </summary>
    public string GetTeamNameForCurrentLanguage() {
        if (GameHelper.GetGameLanguage() == En_GameLanguage.POL) {
            return Pr_NamePl;
        }
        return Pr_NameEng;
    }

    /// <summary>
    /// The libero gets its own kit and every other position gets the regular one. These colors hold
    /// real values only after InitColors has run, which happens in Init.
    /// </summary>
    public Color GetPlayerShirtColor(En_PlayerPositionName vrpPlayerPosition) {
        if (vrpPlayerPosition == En_PlayerPositionName.Libero) {
            return Pr_Colors.Pr_LiberoShirt;
        }
        return Pr_Colors.Pr_Shirt;
    }

    public Color GetPlayerPantsColor(En_PlayerPositionName vrpPlayerPosition) {
        if (vrpPlayerPosition == En_PlayerPositionName.Libero) {
            return Pr_Colors.Pr_LiberoPants;
        }
        return Pr_Colors.Pr_Pants;
    }

    public Color GetPlayerArmsColor(En_PlayerPositionName vrpPlayerPosition) {
        if (vrpPlayerPosition == En_PlayerPositionName.Libero) {
            return Pr_Colors.Pr_LiberoArms;
        }
        return Pr_Colors.Pr_Arms;
    }

    /// <summary>
    /// Both conditions must hold. For example, a team of the right type that has no entry for the
    /// competition returns false.
    /// </summary>
    public bool IsTeamOfTypeAndForCompetition(En_TeamType vrpType, En_TeamCompetitionType vrpCompetition) {
        if (Pr_Type != vrpType) {
            return false;
        }
        if (GetCompetitionForType(vrpCompetition) == null) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the first entry whose competition type matches, or null when none does.
    /// </summary>
    public TeamCompetitionInfo GetCompetitionForType(En_TeamCompetitionType vrpType) {
        return Pr_CompetitionTypes.Find((vrlCompetition) => {
            return vrlCompetition.Pr_CompetitionType == vrpType;
        });
    }

    /// <summary>
    /// Returns false when the team is not in that competition; otherwise it compares the
    /// competition's position group with vrpPosition.
    /// </summary>
    public bool IsAtStartingPosition(En_TeamCompetitionType vrpType, int vrpPosition) {
        TeamCompetitionInfo xCompetition = GetCompetitionForType(vrpType);
        if (xCompetition == null) {
            return false;
        }
        return xCompetition.Pr_PositionGroup == vrpPosition;
    }

    #endregion

    #region Properties

    [XmlElement("id")]
    public long Pr_Id { get; set; }

    [XmlElement("type")]
    public En_TeamType Pr_Type { get; set; }

    [XmlArray("Competitions"), XmlArrayItem("CompetitionInfo", typeof(TeamCompetitionInfo))]
    public List<TeamCompetitionInfo> Pr_CompetitionTypes { get; set; }

    [XmlElement("uniform", typeof(TeamInfoUniformColors))]
    public TeamInfoUniformColors Pr_Colors { get; set; }

    [XmlElement("flagFileName")]
    public string Pr_FlagFileName { get; set; }

    [XmlElement("TeamStrengthInfo")]
    public TeamStrengthInfo Pr_Strength { get; set; }



    [XmlElement("namePL")]
    public string Pr_NamePl { get; set; }

    [XmlElement("nameENG")]
    public string Pr_NameEng { get; set; }

    /// <summary>
    /// These are the bundled default players; RestoreDefaults and WasModified compare against them.
    /// </summary>
    [XmlArray("players"), XmlArrayItem("player", typeof(PlayerInfoScript))]
    public List<PlayerInfoScript> Pr_PlayersListOrig { get; set; }

    /// <summary>
    /// Not serialized; it is built in Init from Pr_PlayersListOrig.
    /// </summary>
    [XmlIgnore]
    public Dictionary<long, PlayerInfoScript> Pr_Players { get; set; }

    [XmlIgnore]
    public SaveDataXml<TeamInfoSavedScript> Pr_Saving { get; set; }

    #endregion

}
