/*
 * Holds the XML-serialized record of one match day between two teams: their ids, whether the match
 * is finished, which side won, the set history and the players' saved info. Score, set counts and
 * win checks are read from these fields. The two Fill methods write a result into the record,
 * either from finished gameplay data or from another saved record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("TournamentMatchDaySaved")]
public class TournamentMatchDaySaved
{
    public TournamentMatchDaySaved()
    {
        Pr_Sets = new List<GameRulesSetHistoryEntryNew>();
        Pr_PlayersInfo = new List<GameSavePlayersInfo>();
        // -1 marks a slot that has no team yet.
        Pr_TeamFirstId = -1;
        Pr_TeamSecondId = -1;
    }

    [XmlArray("SetHistory"), XmlArrayItem("GameRulesSetHistoryEntryNew", typeof(GameRulesSetHistoryEntryNew))]
    public List<GameRulesSetHistoryEntryNew> Pr_Sets { get; set; }
    [XmlArray("PlayersInfo"), XmlArrayItem("GameSavePlayersInfo", typeof(GameSavePlayersInfo))]
    public List<GameSavePlayersInfo> Pr_PlayersInfo { get; set; }
    [XmlElementAttribute("match_id")]
    public int Pr_MatchId { get; set; }
    [XmlElementAttribute("team_first_id")]
    public long Pr_TeamFirstId { get; set; }
    [XmlElementAttribute("team_second_id")]
    public long Pr_TeamSecondId { get; set; }
    [XmlElementAttribute("team_first_won")]
    public bool Pr_TeamFirstWon { get; set; }
    [XmlElementAttribute("match_completed")]
    public bool Pr_MatchCompleted { get; set; }


    public int GetSetsWonByFirstTeam()
    {
        // Counts the sets whose winning team id equals the first team's id, so with no sets
        // recorded the result is 0.
        List<GameRulesSetHistoryEntryNew> vrlSetsWon = Pr_Sets.FindAll(vrlSet => vrlSet.Pr_TeamIdWonSet == Pr_TeamFirstId);
        return vrlSetsWon.Count;
    }

    public int GetSetsWonBySecondTeam()
    {
        List<GameRulesSetHistoryEntryNew> vrlSetsWon = Pr_Sets.FindAll(vrlSet => vrlSet.Pr_TeamIdWonSet == Pr_TeamSecondId);
        return vrlSetsWon.Count;
    }

    public string GetDisplayScore(string vrpSeparator = ":", string vrpMatchNotPlayedString = "VS")
    {
        if (!Pr_MatchCompleted)
        {
            return vrpMatchNotPlayedString;
        }

        // A finished match shows the two set counts around the separator, for example "3 : 1" with
        // the defaults. An unfinished match returns vrpMatchNotPlayedString, which is "VS" by
        // default.
        return GetSetsWonByFirstTeam() + " " + vrpSeparator + " " + GetSetsWonBySecondTeam();
    }

    public bool IsContainsParticipant(long vrpTeamId)
    {
        return (Pr_TeamFirstId == vrpTeamId) || (Pr_TeamSecondId == vrpTeamId);
    }

    public bool IsWinMatch(long vrpTeamId)
    {
        // Returns false for an unfinished match and for a team that is not in the match. Otherwise
        // the team wins when it sits in the slot named by Pr_TeamFirstWon.
        if (!Pr_MatchCompleted)
        {
            return false;
        }

        if (IsContainsParticipant(vrpTeamId))
        {
            if (Pr_TeamFirstWon)
            {
                return vrpTeamId == Pr_TeamFirstId;
            }
            else
            {
                return vrpTeamId == Pr_TeamSecondId;
            }
        }

        return false;
    }

    public void FillAfterMatchEnded(GameSaveMatchData vrpMatchData)
    {
        // Takes the set history and lists first-team players before second-team players. The
        // completion and winner flags are not touched here.
        Pr_Sets = vrpMatchData.Pr_RulesPoints.Pr_SetsHistory;
        Pr_PlayersInfo = new List<GameSavePlayersInfo>();
        Pr_PlayersInfo.AddRange(vrpMatchData.GetTeamFirstInfo().Pr_Players);
        Pr_PlayersInfo.AddRange(vrpMatchData.GetTeamSecondInfo().Pr_Players);
    }

    public void FillWithOtherMatchDaySaved(TournamentMatchDaySaved vrpSaved)
    {
        Pr_Sets = vrpSaved.Pr_Sets;
        // The record is marked finished whichever branch follows.
        Pr_MatchCompleted = true;

        // When both records list the same first team, the players and winner flag are copied
        // unchanged. Otherwise the source is treated as the same pairing with its slots swapped:
        // its second-team players go first and the winner flag is inverted. For example, a source
        // where first team A lost to B becomes a record with B first and Pr_TeamFirstWon true.
        if (Pr_TeamFirstId == vrpSaved.Pr_TeamFirstId)
        {
            Pr_PlayersInfo = new List<GameSavePlayersInfo>(vrpSaved.Pr_PlayersInfo);
            Pr_TeamFirstWon = vrpSaved.Pr_TeamFirstWon;
        }
        else
        {
            Pr_PlayersInfo = new List<GameSavePlayersInfo>();
            var vrlFirstTeamPlayers = vrpSaved.Pr_PlayersInfo.Select(t => t).Where(t => t.Pr_TeamId == vrpSaved.Pr_TeamFirstId);
            var vrlSecondTeamPlayers = vrpSaved.Pr_PlayersInfo.Select(t => t).Where(t => t.Pr_TeamId == vrpSaved.Pr_TeamSecondId);
            Pr_PlayersInfo.AddRange(vrlSecondTeamPlayers);
            Pr_PlayersInfo.AddRange(vrlFirstTeamPlayers);

            Pr_TeamFirstWon = !vrpSaved.Pr_TeamFirstWon;
        }
    }
}
