/*
 * Keeps each team's player list in its own binary file under Application.persistentDataPath, named
 * base name plus team id plus .bin. Default names come from bundled XML resources. LoadPlayerNames
 * either builds these files from an older save set or from the XML, or reads the current files.
 * When the save came from another build version and TeamPlayersLoaderComparator asks for it, it
 * rebuilds the original and current XML names and hands both to CompareAndCorrectTeams with the
 * loaded list before rewriting the files. SavePlayerNames and RestorePlayerNames write a single
 * team, the second after resetting it from the default XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Polenter.Serialization;

/// <summary>
/// Holds what is stored per team file. SharpSerializer writes public read-write properties and
/// recreates the object through the parameterless constructor.
/// </summary>
[Serializable]
public class TeamDataPlayersSaveBin
{
    public TeamDataPlayersSaveBin()  {}

    public List<Player> Players
    {
        get;
        set;
    }

    public bool Edited
    {
        get;
        set;
    }

    public int Version
    {
        get;
        set;
    }
}

public class TeamPlayersLoader
{
    /// <summary>
    /// XML element names that the two XML parsers match against.
    /// </summary>
    private static string TEAM_NODE = "team";
    private static string TEAM_ID_NODE = "teamID";
    private static string PLAYER_NODE = "player";
    private static string NAME_NODE = "name";
    private static string NOMINAL_POSITION_NODE = "nominalPosition";
    
    private static string ATTR_EDITED = "edited";
    private static string ATTR_VERSION = "version";

    ///////////////////////// public ///////////////////////

    public static void LoadPlayerNames(ref List<Team> vrpTeamList)
    {
        // The file for team id 1 under the current save name marks that a current save set exists.
        // If it is absent, the data is built from an older save set or from the XML and then
        // written out.
        if (!CheckIfFileExist(TeamPlayersLoaderComparator.GetSaveFileName() + "1.bin"))
        {
            String vrlBaseFileName = TeamPlayersLoaderComparator.GetOldLoadFileName();


            bool vrlComparePerformed = false;
            if (CheckIfFileExist(vrlBaseFileName + "1.bin"))
            {
                // An old file type of List means each old file holds a bare List<Player> with no
                // version, so the returned version code stays 0.
                bool vrlUseOldFileBinType = TeamPlayersLoaderComparator.GetOldFileType() == En_LoadPlayerOldFileType.List;

                int vrlPlayersVersioncode = LoadPlayerNamesFromBinFile(ref vrpTeamList, vrlUseOldFileBinType, vrlBaseFileName);

                if (TeamPlayersLoaderComparator.IsNeedToComparePlayers() == true)
                {
                    String vrlOrigVersionFileName = TeamPlayersLoaderComparator.GetOrigPlayersVersionFileName(vrlPlayersVersioncode);

                    // Two fresh team lists are built from the XML. One gets the names from the XML
                    // of the version the save came from, the other gets the current default names.
                    // Both go to CompareAndCorrectTeams with the loaded list, which is passed by
                    // ref and may be changed.
                    List<Team> vrlBasicTeamsArrayWithNames = TeamDataLoader.LoadTeamsDataFromXML();
                    List<Team> vrlBasicTeamsArray = TeamDataLoader.LoadTeamsDataFromXML();

                    LoadPlayerNamesFromXML(ref vrlBasicTeamsArrayWithNames, vrlOrigVersionFileName);
                    LoadPlayerNamesFromXML(ref vrlBasicTeamsArray, null);

                    TeamPlayersLoaderComparator.CompareAndCorrectTeams(vrlBasicTeamsArrayWithNames, ref vrpTeamList, vrlBasicTeamsArray);

                    vrlComparePerformed = true;
                }
            }

            // With no comparison, the current XML names replace whatever was read from the old
            // files.
            if (vrlComparePerformed == false)
            {
                LoadPlayerNamesFromXML(ref vrpTeamList, null);
            }

            // Writes every team under the current save name with the current version code, so the
            // marker file exists on the next launch.
            CreateBinFileForPlayerNames(vrpTeamList);
        }
        else
        {
            // Reads the current-format files; the version code returned comes from the last team
            // file that existed.
            int vrlPlayersVersioncode = LoadPlayerNamesFromBinFile(ref vrpTeamList, false, TeamPlayersLoaderComparator.GetSaveFileName());

            // Only a save from a different build version triggers the comparison. If no comparison
            // is needed, the files are not rewritten, so this check repeats on every load.
            if (vrlPlayersVersioncode != CurrentVersion.versionCode)
            {
                if (TeamPlayersLoaderComparator.IsNeedToComparePlayers() == true)
                {
                    // get begin file from players orig version
                    var vrlOrigVersionFileName = TeamPlayersLoaderComparator.GetOrigPlayersVersionFileName(vrlPlayersVersioncode);

                    List<Team> vrlBasicTeamsArrayWithNames = TeamDataLoader.LoadTeamsDataFromXML();
                    List<Team> vrlBasicTeamsArray = TeamDataLoader.LoadTeamsDataFromXML();

                    LoadPlayerNamesFromXML(ref vrlBasicTeamsArrayWithNames, vrlOrigVersionFileName);
                    LoadPlayerNamesFromXML(ref vrlBasicTeamsArray, null);

                    TeamPlayersLoaderComparator.CompareAndCorrectTeams(vrlBasicTeamsArrayWithNames, ref vrpTeamList, vrlBasicTeamsArray);
                    CreateBinFileForPlayerNames(vrpTeamList);
                }
            }
        }
    }
    /// <summary>
    /// Writes one team's players with the current version code. Edited is stored as false because
    /// no call here passes a value for it.
    /// </summary>
    public static void SavePlayerNames(Team vrpTeam)
    {
        var vrlFileName = GetFileNameWithPlayerNamesForTeam(vrpTeam, TeamPlayersLoaderComparator.GetSaveFileName());
        SaveBinFile(vrpTeam.Pr_Players, vrlFileName);
    }

    /// <summary>
    /// Rebuilds one team's players from the default XML and saves them, stopping at the first team
    /// node whose id matches. If no node matches, the team is left as it was.
    /// </summary>
    public static void RestorePlayerNames(ref Team vrpTeam)
    {
        TextAsset vrlData;
        vrlData = UnityEngine.Resources.Load("XML/TeamPlayers") as TextAsset;

        XmlDocument vrlXMLDoc = new XmlDocument();
        // A missing resource or bad XML is only logged. Parsing then goes on with an empty
        // document, which yields no team nodes.
        try
        {
            vrlXMLDoc.LoadXml(vrlData.text);
        }
        catch (Exception e)
        {
            Debug.LogError("XML loading failed(TeamPlayers.xml): " + e.Message);
        }

        XmlNodeList vrlXMLTeamsList = vrlXMLDoc.GetElementsByTagName(TEAM_NODE);

        foreach (XmlNode vrlXMLTeam in vrlXMLTeamsList)
        {
            List<Player> vrlPlayersList = new List<Player>(64);
            XmlNodeList vrlXMLTeamData = vrlXMLTeam.ChildNodes;

            // Players read before a teamID node in the same team get team id 0, so the XML must
            // list teamID first.
            int vrlTeamId = 0;

            foreach (XmlNode vrlNode in vrlXMLTeamData)
            {
                // Reading from 'teamID' tag
                if (vrlNode.Name.Equals(TEAM_ID_NODE))
                {
                    // Byte.Parse accepts only 0 to 255 and throws on other text; that exception is
                    // not caught here.
                    vrlTeamId = Byte.Parse(vrlNode.InnerText);
                }
                // Reading from 'player' tag
                else if (vrlNode.Name.Equals(PLAYER_NODE))
                {
                    Player vrlPlayer = new Player();
                    vrlPlayer.Pr_TeamId = vrlTeamId;
                    foreach (XmlNode vrlPlayerData in vrlNode.ChildNodes)
                    {
                        if (vrlPlayerData.Name.Equals(NAME_NODE))
                        {
                            vrlPlayer.Pr_Name = vrlPlayerData.InnerText;
                        }
                        else if (vrlPlayerData.Name.Equals(NOMINAL_POSITION_NODE))
                        {
                            vrlPlayer.Pr_NominalPosition = vrlPlayerData.InnerText;
                        }

                    }
                    vrlPlayersList.Add(vrlPlayer);
                }
            }


            if (vrlTeamId == vrpTeam.Pr_TeamId)
            {
                vrpTeam.Pr_Players = vrlPlayersList;
                SavePlayerNames(vrpTeam);

                break;
            }
        }
    }

    ///////////////////////// private ///////////////////////
    private static int LoadPlayerNamesFromBinFile(ref List<Team> vrpTeamList, bool vrpUseOldSaveFile, String vrpBaseFileName)
    {
        // Stays 0 if no file exists or every file is in the old list format; otherwise it ends as
        // the version of the last file read.
        int vrlVersionCode = 0;

        foreach (Team vrlTeam in vrpTeamList)
        {
            string vrlFile = GetFileNameWithPlayerNamesForTeam(vrlTeam, vrpBaseFileName);

            // check if exist saved file
            // if not exist -> log error
            // if exist -> restore from *.bin file players names
            if (CheckIfFileExist(vrlFile) == true)
            {
                SharpSerializer vrlBinaryFormatter = new SharpSerializer(true);
                FileStream vrlFileStream = File.Open(Application.persistentDataPath + "/" + vrlFile, FileMode.Open);

                List<Player> vrlDataToLoad = null;

                // The current format wraps the players together with a version; the old format is
                // a bare list.
                if (vrpUseOldSaveFile == false)
                {
                    TeamDataPlayersSaveBin vrlData = (TeamDataPlayersSaveBin)vrlBinaryFormatter.Deserialize(vrlFileStream);
                    vrlDataToLoad = vrlData.Players;
                    vrlVersionCode = vrlData.Version;
                }
                else
                {
                    vrlDataToLoad = (List<Player>)vrlBinaryFormatter.Deserialize(vrlFileStream);
                }

                vrlFileStream.Close();
                vrlTeam.Pr_Players = vrlDataToLoad;
            }
            else
            {
                Debug.LogError("PlayerNames Bin file not exist : " + vrlFile);
            }
        }
        return vrlVersionCode;
    }


    private static void CreateBinFileForPlayerNames(List<Team> vrpTeamList)
    {
        foreach (Team vrlTeam in vrpTeamList)
        {
            string vrlFile = GetFileNameWithPlayerNamesForTeam(vrlTeam, TeamPlayersLoaderComparator.GetSaveFileName());
            SaveBinFile(vrlTeam.Pr_Players, vrlFile);
        }
    }

    /// <summary>
    /// FileMode.Create overwrites an existing file, so each save replaces the team's previous
    /// players.
    /// </summary>
    private static void SaveBinFile(List<Player> vrpPlayers, string vrpFileName, bool vrpEdited = false)
    {
        TeamDataPlayersSaveBin vrlLoadedPlayers = new TeamDataPlayersSaveBin();
        vrlLoadedPlayers.Players = vrpPlayers;
        vrlLoadedPlayers.Version = CurrentVersion.versionCode;
        vrlLoadedPlayers.Edited = vrpEdited;

        SharpSerializer vrlBinaryFormat = new SharpSerializer(true);
        FileStream vrlFileStream = File.Open(Application.persistentDataPath + "/" + vrpFileName, FileMode.Create);
        vrlBinaryFormat.Serialize(vrlLoadedPlayers, vrlFileStream);
        vrlFileStream.Close();
    }

    private static void LoadPlayerNamesFromXML(ref List<Team> vrpTeamList, String vrpXmlName)
    {
        // Null selects the current default XML; callers pass another resource name to read the
        // names of an older version.
        if (vrpXmlName == null)
        {
            vrpXmlName = "XML/TeamPlayers";
        }
        
        TextAsset vrlData;
        vrlData = UnityEngine.Resources.Load(vrpXmlName) as TextAsset;

        XmlDocument vrlXMLDoc = new XmlDocument();
        try
        {
            vrlXMLDoc.LoadXml(vrlData.text);
        }
        catch (Exception e)
        {
            Debug.LogError("XML loading failed(TeamPlayers.xml): " + e.Message);
        }

        XmlNodeList vrlXMLTeamsList = vrlXMLDoc.GetElementsByTagName(TEAM_NODE);

        foreach (XmlNode vrlXMLTeam in vrlXMLTeamsList)
        {
            // 64 is only the starting capacity; a team node may hold more players.
            List<Player> vrlPlayersList = new List<Player>(64);
            XmlNodeList vrlXMLTeamData = vrlXMLTeam.ChildNodes;

            int vrlTeamId = 0;

            foreach (XmlNode vrlNode in vrlXMLTeamData)
            {
                // Reading from 'teamID' tag
                if (vrlNode.Name.Equals(TEAM_ID_NODE))
                {
                    vrlTeamId = Byte.Parse(vrlNode.InnerText);
                }
                // Reading from 'player' tag
                else if (vrlNode.Name.Equals(PLAYER_NODE))
                {
                    Player vrlPlayer = new Player();
                    vrlPlayer.Pr_TeamId = vrlTeamId;
                    foreach (XmlNode vrlPlayerData in vrlNode.ChildNodes)
                    {
                        if (vrlPlayerData.Name.Equals(NAME_NODE))
                        {
                            vrlPlayer.Pr_Name = vrlPlayerData.InnerText;
                        }
                        else if (vrlPlayerData.Name.Equals(NOMINAL_POSITION_NODE))
                        {
                            vrlPlayer.Pr_NominalPosition = vrlPlayerData.InnerText;
                        }

                    }
                    vrlPlayersList.Add(vrlPlayer);
                }
            }

            // Each team node replaces the players of the team with the same id; teams in the list
            // with no node in this XML keep their players.
            var vrlTeam = Team.FindTeamById(vrpTeamList, vrlTeamId);
            vrlTeam.Pr_Players = vrlPlayersList;
        }
    }

    /// <summary>
    /// Names are relative to Application.persistentDataPath, the same folder used to open and
    /// create the files.
    /// </summary>
    private static bool CheckIfFileExist(String vrpFileName)
    {
        if (File.Exists(Application.persistentDataPath + "/" + vrpFileName))
        {
            return true;
        }

        return false;
    }
    private static String GetFileNameWithPlayerNamesForTeam(Team vrpTeam, String vrpBaseFileName)
    {
        // For example, base name "base" and team id 12 give "base12.bin".
        var vrlFileName = vrpBaseFileName + vrpTeam.Pr_TeamId + ".bin";
        return vrlFileName;
    }
}
