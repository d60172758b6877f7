/*
 * Holds a tournament's structure and its saved progress, both built for XML serialization:
 * TournamentData and TournamentGroup describe the stages and groups, while TournamentSaved and
 * TournamentStageSaved record match results and completion flags. Lookups on the saved side put
 * the groups and matches of every stage into one list and return the first item whose id matches.
 * The current stage is the lowest-id saved stage not flagged complete, and that flag changes only
 * when CheckIfStageCompleted runs. TournamentSaved.Pr_Tournament is not serialized, so it must be
 * reassigned after loading before GetStagesCount is used. TournamentSavedStatisticsManager takes
 * the tournament manager from the scene parameters and builds fresh player statistics for the
 * current competition.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Linq;

//klasy pomocnicze

[XmlRoot("TournamentSaved")]
public class TournamentSaved
{
    /// <summary>
    /// Both lists start empty, so the lookups below can run on a fresh object without null checks.
    /// </summary>
    public TournamentSaved()
    {
        Pr_Stages = new List<TournamentStageSaved>();
        Pr_StartingTeamTournament = new List<GameSaveTournamentPlayerInfo>();
    }

    [XmlAttribute("tournament_id")]
    public int Pr_Id { get; set; }
    [XmlArray("Stages"), XmlArrayItem("TournamentStageSaved", typeof(TournamentStageSaved))]
    public List<TournamentStageSaved> Pr_Stages { get; set; }


    /// <summary>
    /// It has no XML attribute, so the serializer writes it as an element named after the property.
    /// </summary>
    public List<GameSaveTournamentPlayerInfo> Pr_StartingTeamTournament { get; set; }

    /// <summary>
    /// It is excluded from the XML, so it is null after loading until code assigns it again;
    /// GetStagesCount dereferences it.
    /// </summary>
    [XmlIgnore]
    public TournamentData Pr_Tournament { get; set; }
    [XmlElement("IsConverted")]
    public bool Pr_IsConverted { get; set; }
    [XmlElement("IsConvertedRandom")]
    public bool Pr_IsConvertedRandom { get; set; } 

    /// <summary>
    /// Returns the first entry with this player id, or null when none matches; an empty list
    /// returns null early.
    /// </summary>
    public GameSaveTournamentPlayerInfo FindPlayerInfoForPlayerId(long vrpPlayerId)
    {
        if (Pr_StartingTeamTournament.Count == 0)
        {
            return null;
        }

        return Pr_StartingTeamTournament.Find(vrlPlayer => vrlPlayer.Pr_PlayerId == vrpPlayerId);
    }

    /// <summary>
    /// Counts the stages of the tournament definition, not the saved stages in Pr_Stages.
    /// </summary>
    public int GetStagesCount()
    {
        return Pr_Tournament.Pr_Stages.Count;
    }

    /// <summary>
    /// Returns the first group, in stage order, whose GetMatchById finds the id, or null.
    /// Stage-level matches outside groups are never checked here.
    /// </summary>
    public TournamentGroupSaved FindGroupByMatchId(int vrpMatchId)
    {
        List<TournamentGroupSaved> vrlTournamentGroups = new List<TournamentGroupSaved>();
        foreach (var stage in Pr_Stages)
        {
            vrlTournamentGroups.AddRange(stage.Pr_Groups);
        }

        return vrlTournamentGroups.Find(vrlGroup =>
            vrlGroup.GetMatchById(vrpMatchId) != null);
    }

    public TournamentGroupSaved FindGroupById(int vrpGroupID)
    {
        List<TournamentGroupSaved> vrlTournamentGroups = new List<TournamentGroupSaved>();
        foreach (var stage in Pr_Stages)
        {
            vrlTournamentGroups.AddRange(stage.Pr_Groups);
        }

        return vrlTournamentGroups.Find(vrlGroup =>
            vrlGroup.Pr_GroupId == vrpGroupID);
    }

    /// <summary>
    /// Unlike FindGroupByMatchId, it collects both the group matches and the stage-level matches of
    /// every stage before searching. If an id appears twice, the first stage in list order wins.
    /// </summary>
    public TournamentMatchDaySaved FindMatchById(int vrpMatchID)
    {
        List<TournamentMatchDaySaved> vrlMatches = new List<TournamentMatchDaySaved>();

        foreach (var stage in Pr_Stages)
        {
            if (stage.ContainsGroups())
            {
                foreach (var item in stage.Pr_Groups)
                {
                    vrlMatches.AddRange(item.Pr_Matches);
                }
            }
            if (stage.ContainsMatches())
            {
                vrlMatches.AddRange(stage.Pr_Matches);
            }
        }

        return vrlMatches.Find(vrlMatch => vrlMatch.Pr_MatchId == vrpMatchID);
    }

    public TournamentStageSaved GetCurrentStage() //pobranie currentStage-u poprzez wzgledne stagesId
    {
        if (Pr_Stages.Count == 0) return null;//pusty turniej

        // The sort works on a copy, so stages may sit in Pr_Stages in any order. For example,
        // stages with ids 2 (done), 0 (done) and 1 (open) give stage 1.
        List<TournamentStageSaved> vrlStages = Pr_Stages.OrderBy(vrlStage => vrlStage.Pr_StageId).ToList();
        // This uses only the stored Pr_StageCompleted flags, so CheckIfStageCompleted must have
        // run after the last results for the answer to be current.
        TournamentStageSaved vrlCurrStage = vrlStages.FirstOrDefault(vrlStage => !vrlStage.Pr_StageCompleted); //pobranie nieukończonej fazy

        return vrlCurrStage;
    }

    /// <summary>
    /// Separates two null cases: no stages at all gives 0, and every stage completed gives -1.
    /// </summary>
    public int GetCurrentStageId()
    {
        var vrlCurrentStage = GetCurrentStage();

        if (vrlCurrentStage == null)
        {
            if (Pr_Stages.Count == 0 ) return 0; //turniej - faza phase start
            return -1; //koniec turnieju - faza phase finał
        }

        return vrlCurrentStage.Pr_StageId;
    }

    public TournamentStageSaved GetPreviousStage()
    {
        // The previous stage is found by id arithmetic: a current id of 3 looks up id 2. When the
        // current id is -1 (finished) or 0, the lookup targets -2 or -1 and usually returns null.
        int vrlCurrStageId = GetCurrentStageId();
        vrlCurrStageId -= 1;

        return Pr_Stages.Find(vrlStage => vrlStage.Pr_StageId == vrlCurrStageId);
    }

    public int GetPreviousStageId()
    {
        var vrlPreviousStage = GetPreviousStage();
        // GetPreviousStageId turns a missing previous stage into -1.
        if(vrlPreviousStage == null)
        {
            return -1;
        }

        return vrlPreviousStage.Pr_StageId;
    }
    
    public TournamentStageSaved GetFinalStage()
    {
        // The final stage is the last one in list order, not the highest stage id, so this relies
        // on Pr_Stages being kept in id order.
        int vrlFinalStageIndex = Pr_Stages.Count;
        if (vrlFinalStageIndex > 0)
        {
            TournamentStageSaved vrlFinalStage = Pr_Stages[vrlFinalStageIndex - 1]; //pobranie indeksu ostatniego (finałowego) stage-a

            return vrlFinalStage;
        }

        return null;
    }

    public int GetFinalStageId()
    {
        var vrlFinalStage = GetFinalStage();
        return (vrlFinalStage == null) ? -1 : vrlFinalStage.Pr_StageId;
    }

    /// <summary>
    /// Adds up each stage's count. Each stage counts its own stage-level matches plus those of the
    /// single group that holds the team.
    /// </summary>
    public int GetMatchesWonByTeam(long vrpTeamId)
    {
        int vrlSum = 0;

        foreach(var stage in Pr_Stages)
        {
            vrlSum += stage.GetMatchesWonByTeam(vrpTeamId);
        }

        return vrlSum;
    }

    public int GetMatchesLostByTeam(long vrpTeamId)
    {
        int vrlSum = 0;

        foreach(var stage in Pr_Stages)
        {
            vrlSum += stage.GetMatchesLostByTeam(vrpTeamId);
        }

        return vrlSum;
    }

    public TournamentMatchDaySaved GetMatchById(int vrpMatchId)
    {
        // A stage is found first and then searched a second time to get the match. Null means no
        // stage holds the id.
        TournamentStageSaved vrlStage = Pr_Stages.Find(vrlStage => vrlStage.GetMatchById(vrpMatchId) != null);
        if(vrlStage != null)
        {
            return vrlStage.GetMatchById(vrpMatchId);
        }

        return null;
    }

    public TournamentStageSaved GetStageById(int vrpStageId)
    {
        return Pr_Stages.Find(vrlStage => vrlStage.Pr_StageId == vrpStageId);
    }
}

[XmlRoot("TournamentSavedStatistics")]
public class TournamentSavedStatistics
{
    public TournamentSavedStatistics() { Pr_TournamentPlayersStatistics = new List<TournamentPlayerStatistics>(); }

    [XmlArray("Statistics"), XmlArrayItem("TournamentPlayerStatistics")]
    public List<TournamentPlayerStatistics> Pr_TournamentPlayersStatistics { get; set; }
    [XmlElement("FlagFileName")]
    public string Pr_FlagFileName { get; set; }
    
    /// <summary>
    /// Merges by player id: an existing entry is updated through Modify, and an unknown player is
    /// appended. The flag file name is overwritten on every call.
    /// </summary>
    public void SetStatistics(List<GameSavePlayersInfo> vrpPlayers,string vrpFlagFileName)
    {
        Pr_FlagFileName = vrpFlagFileName;

        foreach(var vrlPlayer in vrpPlayers)
        {
            TournamentPlayerStatistics vrlPlayerStats = Pr_TournamentPlayersStatistics.Find(player => player.Pr_PlayerId == vrlPlayer.Pr_Info.Pr_Id);
            if(vrlPlayerStats != null)
            {
                vrlPlayerStats.Modify(vrlPlayer); 
            }
            else
            {
                TournamentPlayerStatistics vrlStats = new TournamentPlayerStatistics(vrlPlayer);
                Pr_TournamentPlayersStatistics.Add(vrlStats);
            }
        }
    }

    /// <summary>
    /// Appends one entry per team player without checking for existing ones, so it expects a fresh
    /// instance. Calling it twice would duplicate the players.
    /// </summary>
    public void SetStatistics(TeamInfoScript vrpTeamInfo)
    {
        Pr_FlagFileName = vrpTeamInfo.Pr_FlagFileName;

        foreach(var vrlPlayer in vrpTeamInfo.Pr_Players)
        {
            Pr_TournamentPlayersStatistics.Add(new TournamentPlayerStatistics(vrlPlayer.Value));
        }
    }
}

public class TournamentSavedStatisticsManager : MonoBehaviour
{
    public static void InitStatsForCurrentCompetition()
    {
        var vrlSaveManager = GameObject.FindObjectOfType<GameSaveManager>();
        // Does nothing unless a GameSaveManager exists in the scene and scene parameters were
        // passed.
        if (vrlSaveManager != null && SceneLoader.HasParams())
        {
            TournamentManager vrlManager = SceneLoader.GetParams("keyTournamentManager") as TournamentManager;
            var vrlCurrentCompetition = vrlSaveManager.Pr_CurrentCompetition.Pr_Result;
            if (vrlManager != null && vrlCurrentCompetition != null)
            {
                // The team id is read through the manager's own save manager, while the statistics
                // are written to the competition found by FindObjectOfType.
                long vrlPlayerTeamId = vrlManager.Pr_SaveManger.Pr_CurrentCompetition.Pr_Result.Pr_PlayerTeamId;
                TeamInfoScript vrlPlayerTeam = vrlManager.Pr_Teams.GetTeamViaId(vrlPlayerTeamId);
                // Any statistics already stored are replaced, not merged.
                vrlCurrentCompetition.Pr_TournamentSavedStatistics = new TournamentSavedStatistics();
                vrlCurrentCompetition.Pr_TournamentSavedStatistics.SetStatistics(vrlPlayerTeam);
            }
        }
    }
}

[XmlRoot("TournamentStageSaved")]
public class TournamentStageSaved
{
    public TournamentStageSaved()
    {
        Pr_Groups = new List<TournamentGroupSaved>();
        Pr_Matches = new List<TournamentMatchDaySaved>();
    }

    [XmlAttribute("stage_id")]
    public int Pr_StageId { get; set; }
    [XmlAttribute("stage_completed")]
    public bool Pr_StageCompleted { get; set; }
    [XmlArray("Groups"), XmlArrayItem("TournamentGroupSaved", typeof(TournamentGroupSaved))]
    public List<TournamentGroupSaved> Pr_Groups { get; set; }
    [XmlArray("Matches"), XmlArrayItem("TournamentMatchDaySaved", typeof(TournamentMatchDaySaved))]
    public List<TournamentMatchDaySaved> Pr_Matches { get; set; }

    [XmlElement("StageFilled")]
    public bool Pr_StageFilled { get; set; }

    /// <summary>
    /// Besides returning the result, it stores the result in Pr_StageCompleted, which
    /// GetCurrentStage reads. A stage with no matches counts as completed, because zero matches are
    /// left unfinished.
    /// </summary>
    public bool CheckIfStageCompleted()
    {
        List<TournamentMatchDaySaved> vrlMatches = GetAllMatchesInStage();
        vrlMatches = vrlMatches.FindAll(vrlMatch => vrlMatch.Pr_MatchCompleted == false);

        bool vrlStageCompleted = (vrlMatches.Count == 0) ? true : false;
        Pr_StageCompleted = vrlStageCompleted;

        return vrlStageCompleted;
    }

    public bool ContainsGroups()
    {
        return Pr_Groups.Count != 0;
    }
    public bool ContainsMatches()
    {
        return Pr_Matches.Count != 0;
    }

    public TournamentGroupSaved GetGroupContainsMatch(int vrpMatchId)
    {
        return Pr_Groups.Find(vrlGroup => vrlGroup.GetMatchById(vrpMatchId) != null);
    }

    public TournamentGroupSaved GetGroupContainsTeam(long vrpTeamId)
    {
        return Pr_Groups.Find(vrlGroup => vrlGroup.GetGroupTeamInfoByTeamId(vrpTeamId) != null);
    }

    public int GetMatchesWonByTeam(long vrpTeamId)
    {
        int vrlMatchesWon = 0;
       
        if (ContainsMatches())
        {
            // Only completed matches where the team plays on either side are counted.
            List<TournamentMatchDaySaved> vrlMatches = Pr_Matches.FindAll(vrlMatch => (vrlMatch.Pr_TeamFirstId == vrpTeamId 
            || vrlMatch.Pr_TeamSecondId == vrpTeamId) && vrlMatch.Pr_MatchCompleted == true);

            foreach (var match in vrlMatches)
            {
                // Pr_TeamFirstWon decides both sides. For example, if team 7 is the second team
                // and Pr_TeamFirstWon is false, team 7 gets a win.
                if ((match.Pr_TeamFirstId == vrpTeamId && match.Pr_TeamFirstWon) //wygrał pierwszy team
                    || (match.Pr_TeamSecondId == vrpTeamId && !match.Pr_TeamFirstWon)) //wygrał drugi team
                {
                    vrlMatchesWon++;
                }
            }
        }

        if (ContainsGroups())
        {
            // Only the first group holding the team is counted, so matches in any other group that
            // lists the team are ignored.
            TournamentGroupSaved vrlGroup = GetGroupContainsTeam(vrpTeamId);
            vrlMatchesWon += (vrlGroup == null) ? 0 : vrlGroup.GetMatchesWonByTeam(vrpTeamId);
        }

        return vrlMatchesWon;
    }

    public int GetMatchesLostByTeam(long vrpTeamId)
    {
        int vrlMatchesWon = 0;

        if (ContainsMatches())
        {
            List<TournamentMatchDaySaved> vrlMatches = Pr_Matches.FindAll(vrlMatch => (vrlMatch.Pr_TeamFirstId == vrpTeamId
            || vrlMatch.Pr_TeamSecondId == vrpTeamId) && vrlMatch.Pr_MatchCompleted == true);

            foreach (var match in vrlMatches)
            {
                // This mirrors the win test: the first team loses when Pr_TeamFirstWon is false,
                // and the second team loses when it is true.
                if ((match.Pr_TeamFirstId == vrpTeamId && !match.Pr_TeamFirstWon) //przegrał pierwszy team
                    || (match.Pr_TeamSecondId == vrpTeamId && match.Pr_TeamFirstWon)) //przegrał drugi team
                {
                    vrlMatchesWon++;
                }
            }
        }

        if (ContainsGroups())
        {
            TournamentGroupSaved vrlGroup = GetGroupContainsTeam(vrpTeamId);
            vrlMatchesWon += (vrlGroup == null) ? 0 : vrlGroup.GetMatchesLostByTeam(vrpTeamId);
        }

        return vrlMatchesWon;
    }

    /// <summary>
    /// Stage-level matches come first, then each group's matches in Pr_Groups order.
    /// </summary>
    public List<TournamentMatchDaySaved> GetAllMatchesInStage()
    {
        List<TournamentMatchDaySaved> vrlMatches = new List<TournamentMatchDaySaved>();

        if (ContainsMatches())
        {
            vrlMatches.AddRange(Pr_Matches);
        }

        if (ContainsGroups())
        {
            foreach (var group in Pr_Groups)
            {
                vrlMatches.AddRange(group.Pr_Matches);
            }
        }

        return vrlMatches;
    }

    /// <summary>
    /// Returns a new sorted list and leaves Pr_Groups in its own order.
    /// </summary>
    public List<TournamentGroupSaved> GetGroupsSortedById()
    {
        var vrlOrderedEnum = Pr_Groups.OrderBy(vrlGroup => vrlGroup.Pr_GroupId);
        return vrlOrderedEnum.ToList();
    }

    public List<TournamentMatchDaySaved> GetMatchesSortedById()
    {
        // Both stage-level and group matches are included before sorting by match id.
        List<TournamentMatchDaySaved> vrlMatches = GetAllMatchesInStage();
        return vrlMatches.OrderBy(vrlMatch => vrlMatch.Pr_MatchId).ToList();
    }

    public TournamentMatchDaySaved GetMatchById(int vrpMatchId)
    {
        List<TournamentMatchDaySaved> vrlMatches = GetAllMatchesInStage();
        return vrlMatches.Find(vrlMatch => vrlMatch.Pr_MatchId == vrpMatchId);
    }

    public List<TournamentGroupTeamInfo> GetAllTeamsFromPosition(int vrpPositionOnGroup, bool vrpEndPosition)
    {
        List<TournamentGroupTeamInfo> vrlTeamsAcc = new List<TournamentGroupTeamInfo>();
      
        // Ending positions are allowed only once the stage is flagged complete. Starting positions
        // can be read at any time.
        if(!Pr_StageCompleted)
        {
            if(vrpEndPosition)
            {
                throw new System.Exception("Faza turnieju nie została ukończona - nie można pobrać teamów z ich końcowych pozycji w grupie");
            }
        }

        // Adds one entry per group, in Pr_Groups order. Find gives null when a group has no team
        // at that position, so the list can hold nulls.
        foreach(var group in Pr_Groups)
        {
            bool predicate(TournamentGroupTeamInfo vrlTeam)
            {
                return vrpEndPosition ? vrlTeam.Pr_PosEnding == vrpPositionOnGroup : vrlTeam.Pr_PosStarting == vrpPositionOnGroup;
            };

            vrlTeamsAcc.Add(group.Pr_TeamsInfo.Find(predicate));
        }

        return vrlTeamsAcc;
    }

    /// <summary>
    /// A stage counts as started once at least one of its matches is completed.
    /// </summary>
    public bool CheckIfStageStarted()
    {
        List<TournamentMatchDaySaved> vrlMatches = GetAllMatchesInStage();
        return (vrlMatches.FindAll(vrlMatch => vrlMatch.Pr_MatchCompleted == true).Count != 0);
    }
}

[XmlRoot("TournamentData")]
public class TournamentData
{
    public TournamentData()
    {
        Pr_Stages = new List<TournamentStage>();
    }

    [XmlElement("name_tag")]
    public string Pr_NameTag { get; set; }
    [XmlElement("type")]
    public En_TeamType Pr_Type { get; set; }
    [XmlElement("competition_type")]
    public En_TeamCompetitionType Pr_CompetitionType { get; set; }
    [XmlArray("Stages"), XmlArrayItem("TournamentStage", typeof(TournamentStage))]
    public List<TournamentStage> Pr_Stages { get; set; }

    /// <summary>
    /// The definition-side lookups return the first match or null, like those on the saved side.
    /// </summary>
    public TournamentStage GetStageById(int vrpStageId)
    {
        return Pr_Stages.Find(vrlStage => vrlStage.Pr_StageId == vrpStageId);
    }

    public TournamentStage GetStageByPhase(En_TournamentPhase vrpPhase)
    {
        return Pr_Stages.Find(vrlStage => vrlStage.Pr_Phase == vrpPhase);
    }

    public TournamentGroup GetGroupById(int vrpGroupId)
    {
        // Finds the stage that holds the group, then asks that stage again for the group itself.
        TournamentStage vrlStage = Pr_Stages.Find(vrlStage => vrlStage.GetGroupById(vrpGroupId) != null);
        if (vrlStage != null)
        {
            return vrlStage.GetGroupById(vrpGroupId);
        }

        return null;
    }

    public TournamentMatchDay GetMatchById(int vrpMatchId)
    {
        TournamentStage vrlStage = Pr_Stages.Find(vrlStage => vrlStage.GetMatchById(vrpMatchId) != null);
        if (vrlStage != null)
        {
            return vrlStage.GetMatchById(vrpMatchId);
        }

        return null;
    }

    /// <summary>
    /// Only grouped matches are searched, so a stage-level match id gives null.
    /// </summary>
    public TournamentGroup FindGroupByMatchId(int vrpMatchId)
    {
        List<TournamentGroup> vrlGroups = new List<TournamentGroup>();
        foreach(var stage in Pr_Stages)
        {
            vrlGroups.AddRange(stage.Pr_Groups);
        }

        return vrlGroups.Find(vrlGroup => vrlGroup.GetMatchById(vrpMatchId) != null);
    }


    /// <summary>
    /// Assumes stage ids run in steps of one. With stages 0 to 4, current id 3 gives 4 and current
    /// id 4 gives -1.
    /// </summary>
    public int GetNextStageId(int vrpCurrentStageId)
    {
        vrpCurrentStageId += 1;
        TournamentStage vrlNextStage = Pr_Stages.Find(vrlStage => vrlStage.Pr_StageId == vrpCurrentStageId);
        if(vrlNextStage != null)
        {
            return vrpCurrentStageId;
        }

        return -1; ////nastepna faza nie istnieje
    }
}

[XmlRoot("TournamentGroup")]
public class TournamentGroup
{
    public TournamentGroup()
    {
        Pr_Matches = new List<TournamentMatchDay>();
    }

    [XmlElement("id")]
    public int Pr_GroupId { get; set; }
    [XmlElement("name")]
    public string Pr_GroupName { get; set; }
    [XmlElement("teams_count")]
    public int Pr_TeamsCount { get; set; }
    [XmlElement("comparator")]
    public En_GroupComparator Pr_Comparator { get; set; }
    [XmlArray("Matches"), XmlArrayItem("TournamentMatchDay", typeof(TournamentMatchDay))]
    public List<TournamentMatchDay> Pr_Matches { get; set; }

    /// <summary>
    /// Copies only the group id into the saved group. Teams and matches of the saved group are not
    /// set here.
    /// </summary>
    public void FillSave(TournamentGroupSaved vrpSaved)
    {
        vrpSaved.Pr_GroupId = Pr_GroupId;
    }

    public TournamentMatchDay GetMatchById(int vrpMatchId)
    {
        return Pr_Matches.Find(vrlMatch => vrlMatch.Pr_MatchId == vrpMatchId);
    }
}
