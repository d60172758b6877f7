/*
 * Builds the full set of teams from bundled resources. LoadAllTeams deserializes XML/TeamsList to
 * get the file names, then deserializes each XML/Teams/<fileName> and runs its Init so saved edits
 * are applied. Each loaded team is added to an id-keyed dictionary and to a list, which is sorted
 * by id once every file is processed.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;


[XmlRootAttribute("TeamListXml")]
public class TeamListXml {

    #region public methods

    public static TeamListXml LoadAllTeams()
    {
        TeamListXml list = null;
        XmlSerializer vrcSerializer = new XmlSerializer(typeof(TeamListXml));
        TextAsset vrcTextAsset = (TextAsset)UnityEngine.Resources.Load("XML/TeamsList", typeof(TextAsset));
        // Resources.Load returns null when the asset is missing, so reading .text would then
        // throw. The text becomes a stream for the XmlSerializer.
        StreamReader vrcReader = new StreamReader(SaveDataXml<TeamListXml>.GenerateStreamFromString(vrcTextAsset.text));
        list = (TeamListXml)vrcSerializer.Deserialize(vrcReader);

        // wczytanie pojedynczych teamow 
        foreach (TeamListInfo xTeam in list.Pr_TeamsFileNames) {
            var xLoadedTeam = LoadTeam(xTeam.Pr_FileName);
            list.AddTeamToData(xLoadedTeam);
        }

        list.OnAddingTeamsFinished();

        return list;
    }

    #endregion

    #region private methods

    private static TeamInfoScript LoadTeam(string vrpFileName)
    {
        TeamInfoScript team = null;
        XmlSerializer vrcSerializer = new XmlSerializer(typeof(TeamInfoScript));
        TextAsset vrcTextAsset = (TextAsset)UnityEngine.Resources.Load("XML/Teams/"+vrpFileName, typeof(TextAsset));        
		StreamReader vrcReader = new StreamReader(SaveDataXml<TeamInfoScript>.GenerateStreamFromString(vrcTextAsset.text));
        team = (TeamInfoScript)vrcSerializer.Deserialize(vrcReader);

        // wczytanie zapisanych danych teamu
        team.Init();

        return team;
    }

    /// <summary>
    /// Both collections are created on first use. A team whose id is already present is skipped in
    /// both, which keeps the dictionary and the list in step.
    /// </summary>
    private void AddTeamToData(TeamInfoScript vrpTeam) {
        if (Pr_Teams == null) {
            Pr_Teams = new Dictionary<long, TeamInfoScript>();
        }
        if (Pr_InternationalTeams == null) {
            Pr_InternationalTeams = new List<TeamInfoScript>();
        }
        if (!Pr_Teams.ContainsKey(vrpTeam.Pr_Id)) {
            Pr_Teams.Add(vrpTeam.Pr_Id, vrpTeam);
            Pr_InternationalTeams.Add(vrpTeam);
        }
    }

    /// <summary>
    /// Sorts ascending by id, so ids 7, 2, 5 become 2, 5, 7. The list exists only if at least one
    /// team was added.
    /// </summary>
    private void OnAddingTeamsFinished() {
        Pr_InternationalTeams.Sort((TeamInfoScript x, TeamInfoScript y) => {
            return x.Pr_Id.CompareTo(y.Pr_Id);
        });
    }

    #endregion

    #region Properties

    public TeamListXml() {

    }

    /// <summary>
    /// Filled by the serializer from the Teams element.
    /// </summary>
    [XmlArray("Teams"), XmlArrayItem("team", typeof(TeamListInfo))]
    public List<TeamListInfo> Pr_TeamsFileNames { get; set; }

    [XmlIgnore]
    public Dictionary<long, TeamInfoScript> Pr_Teams { get; set; }

    [XmlIgnore]
    public List<TeamInfoScript> Pr_InternationalTeams { get; set; }
    #endregion

}
