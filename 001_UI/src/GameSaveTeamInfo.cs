/*
 * Stores one team's part of a game save as XML. Player entries are split into those with a
 * starting position and those without, alongside change, strength, position and celebration data.
 * InitFromTeam builds the object from a live team and optional tournament data. After loading from
 * XML, InitInGame must relink the runtime team and player objects, which are not serialized.
 * OnPlayerStartingPositionChanged keeps the tournament data and the two lists in step when a
 * player gains or loses a starting position.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("GameSaveTeamInfo")]
public class GameSaveTeamInfo
{
    /// <summary>
    /// All lists and sub-objects start non-null, so InitFromTeam can add to them directly.
    /// </summary>
    public GameSaveTeamInfo()
    {
        Pr_Players = new List<GameSavePlayersInfo>();
        Pr_NoneStartingPositionPlayers = new List<GameSavePlayersInfo>();
        Pr_ChangesInfo = new TeamChangeControllerInfo();
        Pr_TeamStrength = new TeamStrengthInfo();
        Pr_PositionInfo = new TeamPositionControllerInfo();
        Pr_CelebrationInfo = new TeamCelebrationScriptInfo();
    }

    [XmlAttribute("TeamId")]
    public long Pr_TeamId { get; set; }

    /// <summary>
    /// Runtime-only link that is not written to XML. It is null after loading until InitInGame sets
    /// it.
    /// </summary>
    [XmlIgnore]
    public TeamInfoScript Pr_Team { get; set; }

    [XmlArray("PlayingPlayers"), XmlArrayItem(typeof(GameSavePlayersInfo), ElementName = "GameSavePlayersInfo")]
    public List<GameSavePlayersInfo> Pr_Players { get; set; }

    [XmlArray("NonePlayingPlayers"), XmlArrayItem(typeof(GameSavePlayersInfo), ElementName = "GameSavePlayersInfo")]
    public List<GameSavePlayersInfo> Pr_NoneStartingPositionPlayers { get; set; }

    [XmlElement("TeamChangeControllerInfo", typeof(TeamChangeControllerInfo))]
    public TeamChangeControllerInfo Pr_ChangesInfo { get; set; }

    [XmlElement("TeamStrengthInfo", typeof(TeamStrengthInfo))]
    public TeamStrengthInfo Pr_TeamStrength { get; set; }

    [XmlElement("TeamPositionControllerInfo", typeof(TeamPositionControllerInfo))]
    public TeamPositionControllerInfo Pr_PositionInfo { get; set; }

    [XmlElement("TeamCelebrationScriptInfo", typeof(TeamCelebrationScriptInfo))]
    public TeamCelebrationScriptInfo Pr_CelebrationInfo { get; set; }

    /// <summary>
    /// Looks up each saved player by id in the team's player dictionary. An id missing from the
    /// team throws KeyNotFoundException.
    /// </summary>
    public void InitInGame(TeamInfoScript vrpTeam)
    {
        Pr_Team = vrpTeam; 

        foreach (GameSavePlayersInfo v in Pr_Players)
        {
            v.Pr_Info = vrpTeam.Pr_Players[v.Pr_PlayerId];
        }

        foreach (GameSavePlayersInfo v in Pr_NoneStartingPositionPlayers)
        {
            v.Pr_Info = vrpTeam.Pr_Players[v.Pr_PlayerId];
        }
    }

    public void InitFromTeam(TeamInfoScript vrpTeam, TournamentSaved vrpTournamentData)
    {
        Pr_TeamId = vrpTeam.Pr_Id;
        Pr_Team = vrpTeam;

        Dictionary<long, PlayerInfoScript>.ValueCollection vrpPlayers = vrpTeam.Pr_Players.Values;
        List<PlayerInfoScript> vrlPeople = new List<PlayerInfoScript>(vrpPlayers);
        foreach (PlayerInfoScript v in vrlPeople)
        {
            GameSavePlayersInfo vrlNewGameSavePlayerInfo = new GameSavePlayersInfo();
            vrlNewGameSavePlayerInfo.InitFromPlayerAndTeam(v, vrpTeam);
            // Without tournament data, the starting position is whatever InitFromPlayerAndTeam
            // set.
            if (vrpTournamentData != null)
            {
                // przy ustalaniu jakie pozycje startowe mają gracze 
                // najpierw zapisuję je w osobnkej strukturze TournamentSaved
                // póżniej wyszukuję w tym miejscu przy tworzeniu GameSaveTeamInfo
                GameSaveTournamentPlayerInfo vrpPlayerInfo = vrpTournamentData.FindPlayerInfoForPlayerId(vrlNewGameSavePlayerInfo.Pr_PlayerId);
                if (vrpPlayerInfo != null)
                    vrlNewGameSavePlayerInfo.Pr_StartingPosition = vrpPlayerInfo.Pr_StartingPosition;
            }

            vrlNewGameSavePlayerInfo.Pr_StatisticsData.InitStats();
            // A player with a non-None position goes to the playing list and any other player goes
            // to the second list, so each player ends up in exactly one list.
            if (!vrlNewGameSavePlayerInfo.Pr_StartingPosition.IsNone())
            {
                Pr_Players.Add(vrlNewGameSavePlayerInfo);
            }
            else
                Pr_NoneStartingPositionPlayers.Add(vrlNewGameSavePlayerInfo);

            
        }

        Pr_TeamStrength.CopyFrom(vrpTeam.Pr_Strength);
    }

    public void OnPlayerStartingPositionChanged(long vrpPlayerId, En_StartingPosition vrpNewStartingPosition, TournamentSaved vrpTournamentData)
    {
        // Tournament data is updated first, adding an entry for a player it did not yet track, so
        // a later InitFromTeam finds the new position.
        if (vrpTournamentData != null)
        {
            GameSaveTournamentPlayerInfo vrpPlayerTournamentInfo = vrpTournamentData.FindPlayerInfoForPlayerId(vrpPlayerId);
            if (vrpPlayerTournamentInfo == null)
            {
                vrpPlayerTournamentInfo = new GameSaveTournamentPlayerInfo();
                vrpPlayerTournamentInfo.Pr_PlayerId = vrpPlayerId;

                vrpTournamentData.Pr_StartingTeamTournament.Add(vrpPlayerTournamentInfo);
            }

            vrpPlayerTournamentInfo.Pr_StartingPosition = vrpNewStartingPosition;
        }

        // Moving to None only affects players in the playing list; a player already off that list
        // is left as is.
        if (vrpNewStartingPosition.IsNone())
        {
            GameSavePlayersInfo vrlPlayer = FindPlayerWithIdInList(vrpPlayerId);
            if (vrlPlayer != null)
            {
                Pr_Players.Remove(vrlPlayer);
                vrlPlayer.Pr_StartingPosition = vrpNewStartingPosition;
                Pr_NoneStartingPositionPlayers.Add(vrlPlayer);
            }
        }
        else
        {
            GameSavePlayersInfo vrlPlayer = FindPlayerWithIdInList(vrpPlayerId);
            if (vrlPlayer != null)
            {
                // A player who is already playing just gets the new position. No other player
                // holding that position is changed.
                vrlPlayer.Pr_StartingPosition = vrpNewStartingPosition;
            }
            else
            {
                // Giving a position to a player who is in neither list throws, since the id is
                // expected in one of them.
                GameSavePlayersInfo vrlPlayerInNonePositionList = Pr_NoneStartingPositionPlayers.Find(vrlNonePlayer => { return vrlNonePlayer.Pr_PlayerId == vrpPlayerId; });
                if (vrlPlayerInNonePositionList == null)
                    throw new System.Exception("NA LISCIE GRACZY SPOZA BOISKA NIE MA GRACZA O PODANYM ID!");

                Pr_NoneStartingPositionPlayers.Remove(vrlPlayerInNonePositionList);
                vrlPlayerInNonePositionList.Pr_StartingPosition = vrpNewStartingPosition;
                Pr_Players.Add(vrlPlayerInNonePositionList);
            }
        } 
    }

    public GameSavePlayersInfo FindPlayerWithIdInList(long vrpPlayerId)
    {
        return Pr_Players.Find(vrlPlayer => { return vrlPlayer.Pr_PlayerId == vrpPlayerId; });
    }

    /// <summary>
    /// None never matches here. Otherwise Find returns the first playing player with that position.
    /// </summary>
    public GameSavePlayersInfo FindPlayerWithStartingPositionInList(En_StartingPosition vrpStartingPosition)
    {
        if (vrpStartingPosition.IsNone())
            return null;

        return Pr_Players.Find(vrlPlayer => { return vrlPlayer.Pr_StartingPosition == vrpStartingPosition; });
    }

    // Do użytku formularzy, po zakończenniu turnieju, aby nie było wymagane przeloodowanie danych
    // z GameSaveTeamInfo do TeamInfoScript
    public List<GameSavePlayersInfo> GetPlayersWithNoneStartingPosition()
    {
        // Returns the live list, so changes made by the caller affect this save.
        return Pr_NoneStartingPositionPlayers;
    }
}
