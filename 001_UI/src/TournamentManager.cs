/// <summary>
/// Runs one saved tournament for the save manager's current competition. It makes sure the saved
/// tournament record exists and loads the fixed tournament layout from an XML resource. It fills
/// stages with teams, simulates match results, keeps group tables sorted and chooses the next
/// scene. Two views of each match are joined by match id: the loaded TournamentData gives dates,
/// phases and comparator types, and the saved objects hold progress such as the completed flag, the
/// sets and group stats. SetMatchResult is the central step, and every bulk-play method routes each
/// match through it. The getters re-read the save manager on each call and cache nothing.
/// </summary>
public class TournamentManager
{
    /// <summary>
    /// The order matters: InitForTournamentBasicData reads Pr_CompetitionInfo through
    /// Pr_SaveManger, so both properties must be assigned before it runs.
    /// </summary>
    public TournamentManager(TeamsDataManager vrpTeamsDataManger, GameSaveManager vrpGameSaveManager)
    {
        Pr_Teams = vrpTeamsDataManger;
        Pr_SaveManger = vrpGameSaveManager;
        InitForTournamentBasicData();
    }

    #region getters

    /// <summary>
    /// Resolves team ids to TeamInfoScript objects, for strength weights, flag file names and stage
    /// filling.
    /// </summary>
    public TeamsDataManager Pr_Teams
    {
        get;
        set;
    }

    /// <summary>
    /// Root of every derived getter below; each of them walks from here on each access.
    /// </summary>
    public GameSaveManager Pr_SaveManger
    {
        get;
        set;
    }

    /// <summary>
    /// Not cached, so a change of the current competition on the save manager shows up immediately.
    /// </summary>
    public GameSaveCompetitionInfo Pr_CompetitionInfo
    {
        get
        {
            return Pr_SaveManger.Pr_CurrentCompetition.Pr_Result;
        }
    }

    /// <summary>
    /// Can be null until InitForTournamentBasicData creates it.
    /// </summary>
    public TournamentSaved Pr_TorunamentSaved
    {
        get
        {
            return Pr_CompetitionInfo.Pr_Tournament;
        }
    }

    /// <summary>
    /// Fixed tournament structure deserialized from XML; it is null until init loads it into the
    /// saved record.
    /// </summary>
    public TournamentData Pr_TournamentData
    {
        get
        {
            return Pr_TorunamentSaved.Pr_Tournament;
        }
    }

    #endregion getters

    #region methods

    /// <summary>
    /// After this runs, every getter from Pr_CompetitionInfo down throws a NullReferenceException,
    /// because each one dereferences Pr_SaveManger.
    /// </summary>
    public void Dispose()
    {
        Pr_Teams = null;
        Pr_SaveManger = null;
    }

    #region init

    /// <summary>
    /// Lazy setup: it creates or loads only what is missing, so a save that already holds
    /// tournament data keeps it untouched.
    /// </summary>
    private void InitForTournamentBasicData()
    {
        En_TeamCompetitionType l_CompType = Pr_CompetitionInfo.Pr_CompetitionType;
        // A fresh save has no tournament record, so an empty one is attached to the competition
        // info first; the checks below need it.
        if (Pr_TorunamentSaved == null)
        {
            Pr_CompetitionInfo.Pr_Tournament = new TournamentSaved();
        }
        // Only loads from XML when no data is present. The random-converted flag picks the random
        // layout; otherwise the layout comes from the competition type.
        if (Pr_TorunamentSaved.Pr_Tournament == null)
        {
            if (Pr_TorunamentSaved.Pr_IsConvertedRandom)
            {
                Pr_TorunamentSaved.Pr_Tournament = LoadTournamentRandom();
            }
            else
            {
                Pr_TorunamentSaved.Pr_Tournament = LoadTournamentOfType(l_CompType);
            }
        }
    }

    /// <summary>
    /// Passes the official flag, competition type and player team to the filler, then saves the
    /// current competition so the filled stage persists. vrpStageNumber is not passed on.
    /// </summary>
    public void FillWithTeams(bool vrpOfficial, int vrpStageNumber)
    {
        TournamentTeamsFiller.FillStartedTournamentStageWithTeams(Pr_TorunamentSaved, Pr_Teams, vrpOfficial, Pr_CompetitionInfo.Pr_CompetitionType, Pr_CompetitionInfo.Pr_PlayerTeamId);
        Pr_SaveManger.Pr_CurrentCompetition.Save();
    }

    /// <summary>
    /// Fills the given stage number. Unlike FillWithTeams it does not call Save, so the result
    /// persists only when the competition is saved elsewhere.
    /// </summary>
    public void FillWithTeamsForNextStage(int vrpStageNumber)
    {
        TournamentTeamsFiller.FillTorunamentStageWithTeams(Pr_TorunamentSaved, Pr_Teams, Pr_CompetitionInfo.Pr_CompetitionType, Pr_CompetitionInfo.Pr_PlayerTeamId, vrpStageNumber);
    }

    #endregion init

    /// <summary>
    /// Maps a competition type to a resource name under XML/Tournaments/. Any other type, for
    /// example PlusLiga, gets null.
    /// </summary>
    public static string GetTournamentFileNameByType(En_TeamCompetitionType vrpType)
    {
        switch (vrpType)
        {
            case En_TeamCompetitionType.CEV:
                return "TournamentLEVP2017";
            case En_TeamCompetitionType.NationsCup:
                return "TournamentNationsCup";
            case En_TeamCompetitionType.WorldChampionship2018:
                return "TournamentWorldChampionship2018";
        }
        return null;
    }

    #region private methods

    /// <summary>
    /// CEV and New both map to LEVP2017Comparer. Any other value returns null, and the OrderBy in
    /// SortTeamsOnGroup then falls back to the default comparer for the type.
    /// </summary>
    private static System.Collections.Generic.IComparer<TournamentGroupTeamInfo> GetGroupComparerByType(En_GroupComparator vrpType, TournamentGroupSaved vrpGroupSaved)
    {
        switch (vrpType)
        {
            case En_GroupComparator.CEV:
                return new LEVP2017Comparer(vrpGroupSaved);
            case En_GroupComparator.New:
                return new LEVP2017Comparer(vrpGroupSaved);
            case En_GroupComparator.WORLD_CHAMPIONSHIP_2018:
                return new WorldChampionship2018Comparer(vrpGroupSaved);
        }
        return null;
    }

    /// <summary>
    /// The file name from the type lookup goes straight into the loader, so an unmapped type loads
    /// a null name.
    /// </summary>
    public static TournamentData LoadTournamentOfType(En_TeamCompetitionType vrpType)
    {
        string l_FileName = GetTournamentFileNameByType(vrpType);
        return LoadTournamentInternal(l_FileName);
    }

    /// <summary>
    /// Used when the saved tournament is marked as converted random.
    /// </summary>
    public static TournamentData LoadTournamentRandom()
    {
        return LoadTournamentInternal("TournamentLEVP2017random");
    }

    /// <summary>
    /// Loads a TextAsset from the Resources path "XML/Tournaments/&lt;name&gt;", wraps its text in
    /// a stream and deserializes it as TournamentData. A missing asset leaves l_Text null, and
    /// reading .text then throws.
    /// </summary>
    private static TournamentData LoadTournamentInternal(string vrpFileName)
    {
        System.Xml.Serialization.XmlSerializer l_SerializerTest = new System.Xml.Serialization.XmlSerializer(typeof(TournamentData));
        UnityEngine.TextAsset l_Text = (UnityEngine.TextAsset) UnityEngine.Resources.Load("XML/Tournaments/" + vrpFileName, typeof(UnityEngine.TextAsset));
        System.IO.StreamReader l_ReaderTest = new System.IO.StreamReader(SaveDataXml<TournamentData>.GenerateStreamFromString(l_Text.text));
        return ((TournamentData) l_SerializerTest.Deserialize(l_ReaderTest));
    }

    /// <summary>
    /// Stats for team from selected tournament group.
    /// </summary>
    public void SetTournamentStatistics(TournamentMatchDaySaved vrpMatchSaved, GameSaveCompetitionInfo vrpCompetionInfo)
    {
        // Without a statistics container nothing is recorded.
        if (vrpCompetionInfo.Pr_TournamentSavedStatistics == null)
        {
            return;
        }
        System.Collections.Generic.List<GameSavePlayersInfo> l_PlayerWithStats = new System.Collections.Generic.List<GameSavePlayersInfo>();
        // Only entries of the player's team are collected; stats of the opponent and of other
        // teams are ignored.
        foreach (GameSavePlayersInfo l_Info in vrpMatchSaved.Pr_PlayersInfo)
        {
            if (l_Info.Pr_TeamId != vrpCompetionInfo.Pr_PlayerTeamId)
            {
                continue;
            }
            l_PlayerWithStats.Add(l_Info);
        }
        if (l_PlayerWithStats.Count > 0)
        {
            // The first entry's team is the player's team, because the loop above kept only those
            // entries.
            string l_FlagFileName = Pr_Teams.GetTeamViaId(l_PlayerWithStats[0].Pr_TeamId).Pr_FlagFileName;
            vrpCompetionInfo.Pr_TournamentSavedStatistics.SetStatistics(l_PlayerWithStats, l_FlagFileName);
        }
    }

    /// <summary>
    /// Turns a match's set list into a result, marks the match completed and, for group matches,
    /// adds to both teams' table rows and re-sorts the group. When vrpRandom is true the sets are
    /// simulated first. Otherwise Pr_Sets must already hold the played sets.
    /// </summary>
    public void SetMatchResult(TournamentMatchDaySaved vrpMatchSaved, bool vrpRandom)
    {
        // This guard makes repeat calls harmless: a completed match is never counted twice in the
        // group stats, which lets the bulk-play methods call this freely.
        if (vrpMatchSaved.Pr_MatchCompleted)
        {
            return;
        }
        long l_TeamFirstId = vrpMatchSaved.Pr_TeamFirstId;
        long l_TeamSecondId = vrpMatchSaved.Pr_TeamSecondId;
        TeamInfoScript l_TeamFirst = Pr_Teams.GetTeamViaId(l_TeamFirstId);
        TeamInfoScript l_TeamSecond = Pr_Teams.GetTeamViaId(l_TeamSecondId);
        int l_SetsTeamOneWon = 0;
        int l_SetsTeamTwoWon = 0;
        int l_PointsTeamOneWon = 0;
        int l_PointsTeamTwoWon = 0;
        // A match found in a group is a league match; null means a knockout match, with no table
        // to update.
        TournamentGroupSaved l_GroupContainingMatch = Pr_TorunamentSaved.FindGroupByMatchId(vrpMatchSaved.Pr_MatchId);
        // Wins so far feed the simulation as a strength bonus: they are counted within the group
        // for league matches and across the whole tournament otherwise.
        int l_Team1_MatchesWon = l_GroupContainingMatch == null ? Pr_TorunamentSaved.GetMatchesWonByTeam(l_TeamFirstId) : l_GroupContainingMatch.GetMatchesWonByTeam(l_TeamFirstId);
        int l_Team2_MatchesWon = l_GroupContainingMatch == null ? Pr_TorunamentSaved.GetMatchesWonByTeam(l_TeamSecondId) : l_GroupContainingMatch.GetMatchesWonByTeam(l_TeamSecondId);
        System.Collections.Generic.List<GameRulesSetHistoryEntryNew> l_SetsHistoryEntries = null;
        if (vrpRandom)
        {
            GenerateRandomMatchResult(vrpMatchSaved.Pr_MatchId, l_TeamFirst, l_TeamSecond, l_Team1_MatchesWon, l_Team2_MatchesWon, out l_SetsHistoryEntries);
            vrpMatchSaved.Pr_Sets = l_SetsHistoryEntries;
        }

        // Regular data like who won, score etc.
        foreach (GameRulesSetHistoryEntryNew l_Set in vrpMatchSaved.Pr_Sets)
        {
            // Any set not won by the first team is counted for the second team.
            if (l_Set.Pr_TeamIdWonSet == l_TeamFirstId)
            {
                l_SetsTeamOneWon = l_SetsTeamOneWon + 1;
            }
            else
            {
                l_SetsTeamTwoWon = l_SetsTeamTwoWon + 1;
            }

            // Each team gets the winner's points for sets it won and the loser's points otherwise.
            // Example: first team wins 25:20, then loses 22:25, so team one gets 25+22=47 and team
            // two gets 20+25=45.
            l_PointsTeamOneWon += l_Set.Pr_TeamIdWonSet != l_TeamFirstId ? l_Set.Pr_PointsTeamLose : l_Set.Pr_PointsTeamWon;
            l_PointsTeamTwoWon += l_Set.Pr_TeamIdWonSet != l_TeamSecondId ? l_Set.Pr_PointsTeamLose : l_Set.Pr_PointsTeamWon;
        }
        // Needs a strict majority, so equal set counts count as a second-team win. With an empty
        // set list both counts are 0, the match is marked a second-team win, and in a group
        // GetPoints(0, 0) then throws.
        bool l_TeamOnePlaceWon = l_SetsTeamOneWon > l_SetsTeamTwoWon;
        vrpMatchSaved.Pr_MatchCompleted = true;
        vrpMatchSaved.Pr_TeamFirstWon = l_TeamOnePlaceWon;

        // If league phase - save stats
        if (l_GroupContainingMatch != null)
        {
            TournamentGroupTeamInfo l_TeamOneGroupStats = l_GroupContainingMatch.GetGroupTeamInfoByTeamId(l_TeamFirstId);
            TournamentGroupTeamInfo l_TeamTwoGroupStats = l_GroupContainingMatch.GetGroupTeamInfoByTeamId(l_TeamSecondId);
            l_TeamOneGroupStats.Pr_MatchesWon += !l_TeamOnePlaceWon ? 0 : 1;
            l_TeamOneGroupStats.Pr_MatchesLost += l_TeamOnePlaceWon ? 0 : 1;
            l_TeamOneGroupStats.Pr_SetsWon += l_SetsTeamOneWon;
            l_TeamOneGroupStats.Pr_SetsLost += l_SetsTeamTwoWon;
            l_TeamOneGroupStats.Pr_SmallPointsScored += l_PointsTeamOneWon;
            l_TeamOneGroupStats.Pr_SmallPointsLost += l_PointsTeamTwoWon;
            // Table points come from GetPoints: 3 for a 3:0 or 3:1 win, 2 for a 3:2 win, 1 for a
            // 2:3 loss, 0 otherwise.
            l_TeamOneGroupStats.Pr_Points += GetPoints(l_SetsTeamOneWon, l_SetsTeamTwoWon);

            l_TeamTwoGroupStats.Pr_MatchesWon += l_TeamOnePlaceWon ? 0 : 1;
            l_TeamTwoGroupStats.Pr_MatchesLost += !l_TeamOnePlaceWon ? 0 : 1;
            l_TeamTwoGroupStats.Pr_SetsWon += l_SetsTeamTwoWon;
            l_TeamTwoGroupStats.Pr_SetsLost += l_SetsTeamOneWon;
            l_TeamTwoGroupStats.Pr_SmallPointsScored += l_PointsTeamTwoWon;
            l_TeamTwoGroupStats.Pr_SmallPointsLost += l_PointsTeamOneWon;
            l_TeamTwoGroupStats.Pr_Points += GetPoints(l_SetsTeamTwoWon, l_SetsTeamOneWon);
            // 3:2 wins and 2:3 losses are also counted separately on both teams' rows.
            if (l_SetsTeamOneWon == 3 && l_SetsTeamTwoWon == 2)
            {
                l_TeamOneGroupStats.Pr_MatchesWon_ThreeTwo += 1;
                l_TeamTwoGroupStats.Pr_MatchesLost_TwoThree += 1;
            }
            else if (l_SetsTeamTwoWon == 3 && l_SetsTeamOneWon == 2)
            {
                l_TeamTwoGroupStats.Pr_MatchesWon_ThreeTwo += 1;
                l_TeamOneGroupStats.Pr_MatchesLost_TwoThree += 1;
            }

            // The group is re-sorted after every result, so Pr_PosEnding always reflects the
            // current standings.
            SortTeamsOnGroup(Pr_TournamentData, l_GroupContainingMatch);
        }
    }

    /// <summary>
    /// Scores a result from the first team's view. 3:0 or 3:1 gives 3, 3:2 gives 2, 2:3 gives 1,
    /// and 0:3 or 1:3 gives 0. If neither side has 3 sets it throws. If the first has 3 and the
    /// second has something other than 0 to 2, it returns 0.
    /// </summary>
    private int GetPoints(int vrpTeamFirstSetsWon, int vrpTeamSecondSetsWon)
    {
        if (vrpTeamFirstSetsWon == 3)
        {
            if (vrpTeamSecondSetsWon == 0 || vrpTeamSecondSetsWon == 1)
            {
                return 3;
            }
            else if (vrpTeamSecondSetsWon == 2)
            {
                return 2;
            }
        }
        else if (vrpTeamSecondSetsWon == 3)
        {
            if (vrpTeamFirstSetsWon == 2)
            {
                return 1;
            }
        }
        else
        {
            throw new System.Exception("Nieprawidłowy wynik meczu!!");
        }
        return 0;
    }
    /// <summary>
    /// Generate match result based on teams strength and matches won by both teams.
    /// </summary>
    private void GenerateRandomMatchResult(int vrpMatchId, TeamInfoScript vrpTeamFirst, TeamInfoScript vrpTeamSecond, int vrpTeamFirstMatchesWon, int vrpTeamSecondMatchesWon, out System.Collections.Generic.List<GameRulesSetHistoryEntryNew> vrpSetsHistoryList)
    {
        TournamentGroupSaved l_LeagueGroupContainingMatch = Pr_TorunamentSaved.FindGroupByMatchId(vrpMatchId);
        int l_WinnerId = 0;
        // Each team's chance is its strength weight plus its wins so far. Example: weights 50 and
        // 48 with 2 and 1 wins give 52 and 49.
        int[] l_Chances = new int[]
        {
            vrpTeamFirst.Pr_Strength.GetTeamWeight() + vrpTeamFirstMatchesWon,
            vrpTeamSecond.Pr_Strength.GetTeamWeight() + vrpTeamSecondMatchesWon,
        };

        // Chances are equal
        if (l_Chances[0] == l_Chances[1])
        {
            // On a tie, an even or odd draw from 0 to 99 picks one side and adds 10% of its
            // chance, truncated: 50 becomes 55. This makes the comparison below strict.
            if (UnityEngine.Random.Range(0, 100) % 2 == 0)
            {
                l_Chances[0] += (int)(0.1f * l_Chances[0]);
            }
            else
            {
                l_Chances[1] += (int)(0.1f * l_Chances[1]);
            }
        }

        // Who wins more times - will have bonus points.
        if (l_Chances[0] > l_Chances[1])
        {
            // The stronger side gets +40 and the weaker -10, which widens the gap. From 52 and 49
            // this gives 92 and 39, a total of 131.
            l_Chances[0] += 40;
            l_Chances[1] -= 10;
        }
        else
        {
            l_Chances[1] += 40;
            l_Chances[0] -= 10;
        }

        // Get level of chances overall.
        int l_TotalChances = l_Chances[0] + l_Chances[1];

        // Get random value, decide which team will win based on chances.
        int l_RandomValue = UnityEngine.Random.Range(0, l_TotalChances);
        int l_Iterator;
        // Weighted pick: a value in [0, total) falls in the first team's share if it is below that
        // team's chance, otherwise in the second's. With 92 and 39, values 0 to 91 (92 of 131)
        // make team 0 win. l_WinnerId stays 0 if no break occurs.
        for (l_Iterator = 0; l_Iterator < 2; l_Iterator++)
        {
            if (l_RandomValue < l_Chances[l_Iterator])
            {
                l_WinnerId = l_Iterator;
                break;
            }
            else
            {
                l_RandomValue -= l_Chances[l_Iterator];
            }
        }

        // Get random value to know how many sets will be won by winner
        int l_SetsWonByWinner = 0;
        // Range with int bounds excludes the upper bound, so 0, 1 and 2 are equally likely.
        // Despite the variable name, the value set here is the losing team's set count, so 3:2,
        // 3:1 and 3:0 each come up a third of the time.
        int l_RandomValue2 = UnityEngine.Random.Range(0, 3);
        if (l_RandomValue2 == 0)
        {
            l_SetsWonByWinner = 2;
        }
        else if (l_RandomValue2 == 1)
        {
            l_SetsWonByWinner = 1;
        }
        else if (l_RandomValue2 == 2)
        {
            l_SetsWonByWinner = 0;
        }

        int l_FirstTeamSetsWon = 0;
        int l_SecondTeamSetsWon = 0;
        // The match winner always ends with 3 sets.
        if (l_WinnerId == 0)
        {
            l_FirstTeamSetsWon = 3;
            l_SecondTeamSetsWon = l_SetsWonByWinner;
        }
        else
        {
            l_FirstTeamSetsWon = l_SetsWonByWinner;
            l_SecondTeamSetsWon = 3;
        }

        vrpSetsHistoryList = GenerateRandomSetHistoryList(l_FirstTeamSetsWon, l_SecondTeamSetsWon, vrpTeamFirst.Pr_Id, vrpTeamSecond.Pr_Id);
    }

    /// <summary>
    /// Builds one set entry per set so that the set winners add up exactly to the given counts; the
    /// parameters are used as remaining-set counters.
    /// </summary>
    private System.Collections.Generic.List<GameRulesSetHistoryEntryNew> GenerateRandomSetHistoryList(int vrpFirstTeamSetsWon, int vrpSecondTeamSetsWon, long vrpFirstTeamId, long vrpSecondTeamId)
    {
        System.Collections.Generic.List<GameRulesSetHistoryEntryNew> l_NewSetsHistory = new System.Collections.Generic.List<GameRulesSetHistoryEntryNew>();
        int l_TieBreakLength = Pr_CompetitionInfo.Pr_TieBreakLength;
        int l_SetLength = Pr_CompetitionInfo.Pr_SetLength;
        int l_TotalSets = vrpFirstTeamSetsWon + vrpSecondTeamSetsWon;
        for (int l_Iterator = 0; l_Iterator < l_TotalSets; l_Iterator++)
        {
            bool IsFirstTeamWonSet = false;
            // While both sides still have sets left, a coin flip picks the set winner. Once one
            // side is used up, the rest go to the other side, so the totals always match.
            if (vrpFirstTeamSetsWon != 0 && vrpSecondTeamSetsWon != 0)
            {
                IsFirstTeamWonSet = UnityEngine.Random.value > 0.5f;
            }
            else
            {
                IsFirstTeamWonSet = vrpFirstTeamSetsWon != 0;
            }
            vrpFirstTeamSetsWon -= !IsFirstTeamWonSet ? 0 : 1;
            vrpSecondTeamSetsWon -= IsFirstTeamWonSet ? 0 : 1;

            // The fifth set (index 4) uses the tie-break length. The overwrite lasts, but no later
            // set exists at 3 sets to win.
            l_SetLength = l_Iterator == 4 ? l_TieBreakLength : l_SetLength;

            int l_Random = UnityEngine.Random.Range(2, 5);
            // The winner scores between the set length and 5 above it. Exactly the set length
            // means a normal finish, with the loser 2 to 4 points behind (25 gives 21 to 23).
            // Anything higher is an extended set won by two (27:25).
            int l_PointsForWinner = UnityEngine.Random.Range(l_SetLength, l_SetLength + 6);
            int l_PointsForLooser = l_PointsForWinner != l_SetLength ? l_PointsForWinner - 2 : l_PointsForWinner - l_Random;

            GameRulesSetHistoryEntryNew l_NewEntry = new GameRulesSetHistoryEntryNew();
            // Set numbers start at 0, matching the tie-break index check above.
            l_NewEntry.Pr_SetNumber = l_Iterator;
            l_NewEntry.Pr_TeamIdWonSet = !IsFirstTeamWonSet ? vrpSecondTeamId : vrpFirstTeamId;
            l_NewEntry.Pr_PointsTeamWon = l_PointsForWinner;
            l_NewEntry.Pr_PointsTeamLose = l_PointsForLooser;
            l_NewSetsHistory.Add(l_NewEntry);
        }

        return l_NewSetsHistory;
    }

    /// <summary>
    /// The static group provides the comparator type, and the saved group supplies the rows and is
    /// passed to the comparer. Rows are re-ordered and then given 0-based ending positions, so the
    /// leader gets Pr_PosEnding 0.
    /// </summary>
    public static void SortTeamsOnGroup(TournamentData vrpData, TournamentGroupSaved vrpGroupSaved)
    {
        TournamentGroup l_GroupFromData = vrpData.GetGroupById(vrpGroupSaved.Pr_GroupId);
        System.Collections.Generic.IComparer<TournamentGroupTeamInfo> l_Comparator;
        l_Comparator = GetGroupComparerByType(l_GroupFromData.Pr_Comparator, vrpGroupSaved);

        System.Collections.Generic.List<TournamentGroupTeamInfo> l_GroupTeams = vrpGroupSaved.Pr_TeamsInfo;
        // OrderBy is a stable sort, so teams the comparer ranks equal keep their previous order.
        // The result is a new list, assigned back to the saved group.
        l_GroupTeams = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(l_GroupTeams, vrlX => vrlX, l_Comparator));
        vrpGroupSaved.Pr_TeamsInfo = l_GroupTeams;

        // Fill pos ending variables. Counting from 0.
        int l_TeamsCount = vrpGroupSaved.Pr_TeamsInfo.Count;
        for (int l_Iterator = 0; l_Iterator < l_TeamsCount; l_Iterator++)
        {
            TournamentGroupTeamInfo l_TeamInfo = l_GroupTeams[l_Iterator];
            l_TeamInfo.Pr_PosEnding = l_Iterator;
        }
    }

    /// <summary>
    /// Play all matches scheduled in day, where winner is still there.
    /// </summary>
    public void PlayOtherMatchInTheSameTime()
    {
        long l_PlayerId = Pr_CompetitionInfo.Pr_PlayerTeamId;
        TournamentMatchDaySaved l_FirstUnplayedMatch = GetFirstUnplayedMatch(l_PlayerId);
        if (l_FirstUnplayedMatch == null)
        {
            return;
        }
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        TournamentStage l_CurrentStage = Pr_TournamentData.GetStageById(l_CurrentStageSaved.Pr_StageId);
        TournamentMatchDay l_FirstMatchNotPlayed = l_CurrentStage.GetMatchById(l_FirstUnplayedMatch.Pr_MatchId);
        System.DateTime l_FirstUnplayedMatchDateTime = l_FirstMatchNotPlayed.Pr_DateTime;
        System.Collections.Generic.List<TournamentMatchDay> l_OtherMatchesInSameTime = l_CurrentStage.GetAllMatchesInStage().FindAll(vrlM => vrlM.Pr_DateTime == l_FirstUnplayedMatchDateTime);
        foreach (TournamentMatchDay l_MatchFromData in l_OtherMatchesInSameTime)
        {
            TournamentMatchDaySaved l_MatchSaved = l_CurrentStageSaved.GetMatchById(l_MatchFromData.Pr_MatchId);
            // The player's match must be left for the real game, so it is not simulated.
            if (l_MatchSaved.IsContainsParticipant(l_PlayerId))
            {
                continue;
            }
            SetMatchResult(l_MatchSaved, true);
        }
    }

    /// <summary>
    /// True when the first unplayed match of the stage is the player's, or when it starts at
    /// exactly the same time as the player's next match. Example: the next open match is at 18:00
    /// and not the player's; a player match at 18:00 gives true, one at 20:30 gives false. It is
    /// false when nothing is left to play or the player has no open match.
    /// </summary>
    public bool IsReadyToPlay()
    {
        // -1 disables the team filter.
        TournamentMatchDaySaved l_FirstUnplayedMatch = GetFirstUnplayedMatch(-1);
        if (l_FirstUnplayedMatch == null)
            return false;
        bool l_IsPlaying = IsPlayerTeamParticipantInMatch(l_FirstUnplayedMatch.Pr_MatchId);
        if (!l_IsPlaying)
        {
            long l_TeamPlayerId = Pr_CompetitionInfo.Pr_PlayerTeamId;
            TournamentMatchDaySaved l_PlayerNextMatch = GetFirstUnplayedMatch(l_TeamPlayerId);
            if (l_PlayerNextMatch == null)
            {
                return false;
            }

            TournamentMatchDay l_PlayerMatch = Pr_TournamentData.GetMatchById(l_PlayerNextMatch.Pr_MatchId);
            TournamentMatchDay l_CurrentNextMatch = Pr_TournamentData.GetMatchById(l_FirstUnplayedMatch.Pr_MatchId);
            l_IsPlaying = l_CurrentNextMatch.Pr_DateTime == l_PlayerMatch.Pr_DateTime;
        }
        return l_IsPlaying;
    }

    /// <summary>
    /// Null if all are played.
    /// vrpTeamId can be -1 -> without focus on team.
    /// </summary>
    public TournamentMatchDaySaved GetFirstUnplayedMatch(long vrpTeamId = -1)
    {
        // Current stage is always one that is not played yet.
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        TournamentStage l_CurrentStage = Pr_TournamentData.GetStageById(l_CurrentStageSaved.Pr_StageId);
        System.Collections.Generic.List<TournamentMatchDay> l_CurrentMatchesDays = l_CurrentStage.GetMatchesSortedByDateAndMatchId();
        return GetFirstUnplayedMatch(l_CurrentMatchesDays, vrpTeamId);
    }

    /// <summary>
    /// Join keeps the order of the first (outer) sequence, so saved matches come out in date and id
    /// order. Saved matches with no entry in the list are dropped. -1 is the no-filter value, so a
    /// team id of -1 cannot be used as a filter.
    /// </summary>
    public TournamentMatchDaySaved GetFirstUnplayedMatch(System.Collections.Generic.List<TournamentMatchDay> vrpMatchesSortedByDateAndId, long vrpTeamId = -1)
    {
        if (vrpMatchesSortedByDateAndId == null || vrpMatchesSortedByDateAndId.Count == 0)
        {
            return null;
        }
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        System.Collections.Generic.List<TournamentMatchDaySaved> l_MatchesSaved = l_CurrentStageSaved.GetAllMatchesInStage();
        System.Collections.Generic.IEnumerable<TournamentMatchDaySaved> l_MatchesSorted = System.Linq.Enumerable.Join(vrpMatchesSortedByDateAndId, l_MatchesSaved, vrlF => vrlF.Pr_MatchId, vrlX => vrlX.Pr_MatchId, (vrlF, vrlX) => vrlX);
        // Select first unplayed.
        if (vrpTeamId != -1)
        {
            return System.Linq.Enumerable.FirstOrDefault<TournamentMatchDaySaved>(l_MatchesSorted, vrlMatch => !vrlMatch.Pr_MatchCompleted && vrlMatch.IsContainsParticipant(vrpTeamId));
        }
        return System.Linq.Enumerable.FirstOrDefault<TournamentMatchDaySaved>(l_MatchesSorted, vrlMatch => !vrlMatch.Pr_MatchCompleted);
    }

    /// <summary>
    /// Get list of all unplayed matches.
    /// </summary>
    private System.Collections.Generic.List<TournamentMatchDay> GetNotPlayedMatchesInCurrentStage()
    {
        System.Collections.Generic.List<TournamentMatchDay> l_Result = new System.Collections.Generic.List<TournamentMatchDay>();
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        TournamentStage l_CurrentStage = Pr_TournamentData.GetStageById(l_CurrentStageSaved.Pr_StageId);
        System.Collections.Generic.List<TournamentMatchDaySaved> l_CurrentStageSavedMatches = l_CurrentStageSaved.GetAllMatchesInStage();
        System.Collections.Generic.List<TournamentMatchDay> l_MatchesSorted = l_CurrentStage.GetMatchesSortedByDateAndMatchId();
        TournamentMatchDaySaved l_FirstMatchNotPlayed = GetFirstUnplayedMatch(l_MatchesSorted);
        int l_FirstMatchIndex = l_MatchesSorted.FindIndex(vrlMatch => vrlMatch.Pr_MatchId == l_FirstMatchNotPlayed.Pr_MatchId);
        l_Result.AddRange(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Skip(l_MatchesSorted, l_FirstMatchIndex)));
        return l_Result;
    }

    /// <summary>
    /// True when at least one saved match in the current stage is not completed.
    /// </summary>
    private bool IsAnyMatchNotFinishedInCurrentStageSaved()
    {
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        System.Collections.Generic.List<TournamentMatchDaySaved> l_CurrentStageSavedMatches = l_CurrentStageSaved.GetAllMatchesInStage();
        TournamentMatchDaySaved l_NotPlayedMatchSaved = l_CurrentStageSavedMatches.Find(vrlMatch => !vrlMatch.Pr_MatchCompleted);
        return l_NotPlayedMatchSaved != null;
    }

    /// <summary>
    /// Comparing the bool's string with bool.TrueString is the same as testing Pr_MatchCompleted
    /// for true, so this is true once any match of the stage has finished.
    /// </summary>
    private bool IsAnyMatchFinishedInCurrentStageSaved()
    {
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        System.Collections.Generic.List<TournamentMatchDaySaved> l_CurrentStageSavedMatches = l_CurrentStageSaved.GetAllMatchesInStage();
        TournamentMatchDaySaved l_NotPlayedMatchSaved = l_CurrentStageSavedMatches.Find(vrlMatch => bool.TrueString == vrlMatch.Pr_MatchCompleted.ToString());
        return l_NotPlayedMatchSaved != null;
    }

    /// <summary>
    /// Simulates all open matches set strictly earlier than the player's next match and returns
    /// them in date order. Matches at the same time as the player's are left for
    /// PlayOtherMatchInTheSameTime. If the player has no open match in the stage, every open match
    /// is simulated.
    /// </summary>
    public System.Collections.Generic.List<TournamentMatchDaySaved> ProceedToClosestPlayerMatch()
    {
        // Get current stage and list of matches not played in it.
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        TournamentStage l_CurrentStage = Pr_TournamentData.GetStageById(l_CurrentStageSaved.Pr_StageId);
        System.Collections.Generic.List<TournamentMatchDaySaved> l_MatchesSavedPlayed = new System.Collections.Generic.List<TournamentMatchDaySaved>();
        // This is built before the branch, so the stage must still contain an unplayed match when
        // this is called.
        System.Collections.Generic.List<TournamentMatchDay> l_NotPlayedMatchesTemp = GetNotPlayedMatchesInCurrentStage();

        // Get id of player team.
        long l_PlayerTeamId = Pr_CompetitionInfo.Pr_PlayerTeamId;

        // Get closest player match, from first not played.
        System.Collections.Generic.List<TournamentMatchDay> l_MatchesSortedFromBackend = l_CurrentStage.GetMatchesSortedByDateAndMatchId();
        TournamentMatchDaySaved l_ClosestPlayerMatchSaved = GetFirstUnplayedMatch(l_MatchesSortedFromBackend, l_PlayerTeamId);
        if (l_ClosestPlayerMatchSaved != null)
        {
            TournamentMatchDay l_ClosestPlayerMatch = l_CurrentStage.GetMatchById(l_ClosestPlayerMatchSaved.Pr_MatchId);
            // Get only matches that have been played earlier
            System.Collections.Generic.List<TournamentMatchDay> l_NotPlayedMatches = l_NotPlayedMatchesTemp.FindAll(vrlMatch => vrlMatch.Pr_DateTime < l_ClosestPlayerMatch.Pr_DateTime && !(vrlMatch.Pr_MatchId == l_ClosestPlayerMatch.Pr_MatchId));
            foreach (TournamentMatchDay l_NotPlayedMatch in l_NotPlayedMatches)
            {
                TournamentMatchDaySaved l_MatchSaved = l_CurrentStageSaved.GetMatchById(l_NotPlayedMatch.Pr_MatchId);
                // The open-matches list can contain completed matches, so they are filtered out
                // here and are not returned as newly played.
                if (l_MatchSaved != null && !l_MatchSaved.Pr_MatchCompleted)
                {
                    SetMatchResult(l_MatchSaved, true);
                    l_MatchesSavedPlayed.Add(l_MatchSaved);
                }
            }
        }
        else
        {
            // The player is done with this stage, so every remaining match is resolved in one
            // pass.
            System.Collections.Generic.List<TournamentMatchDaySaved> l_UnplayedMatches = l_CurrentStageSaved.GetAllMatchesInStage().FindAll(vrlMatch => !vrlMatch.Pr_MatchCompleted);
            foreach (TournamentMatchDaySaved l_UnplayedMatch in l_UnplayedMatches)
            {
                SetMatchResult(l_UnplayedMatch, true);
            }
            l_MatchesSavedPlayed.AddRange(l_UnplayedMatches);
        }
        return l_MatchesSavedPlayed;
    }

    /// <summary>
    /// Checks whether the player's team is one of the two sides of the saved match.
    /// </summary>
    public bool IsPlayerTeamParticipantInMatch(int vrpMatchId)
    {
        long l_PlayerTeamId = Pr_CompetitionInfo.Pr_PlayerTeamId;
        TournamentMatchDaySaved l_MatchSaved = Pr_TorunamentSaved.GetMatchById(vrpMatchId);
        return l_MatchSaved.Pr_TeamFirstId == l_PlayerTeamId || l_MatchSaved.Pr_TeamSecondId == l_PlayerTeamId;
    }

    /// <summary>
    /// CEV adds a playoffs exception; all other types use the default rule.
    /// </summary>
    public bool IsGameOver()
    {
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        TournamentStage l_CurrentStage = Pr_TournamentData.GetStageById(l_CurrentStageSaved.Pr_StageId);
        long l_PlayerTeamId = Pr_CompetitionInfo.Pr_PlayerTeamId;
        En_TeamCompetitionType l_CompType = Pr_CompetitionInfo.Pr_CompetitionType;
        switch (l_CompType)
        {
            // Rules for CEV.
            case En_TeamCompetitionType.CEV:
                return IsGameOverCEV(l_CurrentStage, l_CurrentStageSaved, l_PlayerTeamId);
            default:
                return IsGameOverDefault(l_CurrentStage, l_CurrentStageSaved, l_PlayerTeamId);
        }
    }

    /// <summary>
    /// The game counts as over once the player's team has no match in the current stage, whether it
    /// was eliminated or is simply not drawn.
    /// </summary>
    private bool IsGameOverDefault(TournamentStage vrlCurrentStage, TournamentStageSaved vrlCurrentStageSaved, long vrpPlayerTeamId)
    {
        // If not participant then ended.
        System.Collections.Generic.List<TournamentMatchDaySaved> l_PlayerMatches = vrlCurrentStageSaved.GetAllMatchesInStage().FindAll(vrlMatch => vrlMatch.IsContainsParticipant(vrpPlayerTeamId));
        return l_PlayerMatches.Count == 0;
    }

    /// <summary>
    /// In CEV playoffs, having no match does not end the game if the player's team is among the
    /// teams that the previous stage's GetAllTeamsFromPosition(0, true) returns.
    /// </summary>
    private bool IsGameOverCEV(TournamentStage vrlCurrentStage, TournamentStageSaved vrlCurrentStageSaved, long vrpPlayerTeamId)
    {
        En_TournamentPhase l_StageType = vrlCurrentStage.Pr_Phase;
        bool l_IsGameOver = IsGameOverDefault(vrlCurrentStage, vrlCurrentStageSaved, vrpPlayerTeamId);
        if (l_IsGameOver && l_StageType == En_TournamentPhase.Playoffs)
        {
            // Check if qualified to by, else - return false.
            TournamentStageSaved l_LeagePhaseStageSaved = Pr_TorunamentSaved.GetPreviousStage();
            System.Collections.Generic.List<TournamentGroupTeamInfo> l_LeaguePhaseQualifiedTeams = l_LeagePhaseStageSaved.GetAllTeamsFromPosition(0, true);
            l_IsGameOver = l_LeaguePhaseQualifiedTeams.Find(vrlTeam => vrlTeam.Pr_TeamId == vrpPlayerTeamId) == null;
        }
        return l_IsGameOver;
    }

    public TournamentMatchDaySaved GetThirdPlaceMatch()
    {
        return GetThirdPlaceMatch(Pr_TorunamentSaved.GetFinalStage());
    }

    /// <summary>
    /// The third-place match is the second-to-last by id in the final stage, which needs at least
    /// two matches.
    /// </summary>
    public static TournamentMatchDaySaved GetThirdPlaceMatch(TournamentStageSaved vrpFinalStage)
    {
        System.Collections.Generic.List<TournamentMatchDaySaved> l_Matches = vrpFinalStage.GetMatchesSortedById();
        int l_MatchesCount = l_Matches.Count;
        if (l_MatchesCount >= 2)
        {
            TournamentMatchDaySaved l_TrirdPlaceMatch = l_Matches[l_MatchesCount - 2];
            return l_TrirdPlaceMatch;
        }
        return null;
    }

    public TournamentMatchDaySaved GetFinalMatch()
    {
        TournamentStageSaved l_FinalStage = Pr_TorunamentSaved.GetFinalStage();
        return GetFinalMatch(l_FinalStage);
    }

    /// <summary>
    /// The final is the last match by id. It also needs two or more matches, so a final stage
    /// holding one match returns null.
    /// </summary>
    public static TournamentMatchDaySaved GetFinalMatch(TournamentStageSaved vrpFinalStage)
    {
        System.Collections.Generic.List<TournamentMatchDaySaved> l_Matches = vrpFinalStage.GetMatchesSortedById();
        int l_MatchesCount = l_Matches.Count;
        if (l_MatchesCount >= 2)
        {
            TournamentMatchDaySaved l_FinalMatch = l_Matches[l_MatchesCount - 1];
            return l_FinalMatch;
        }
        return null;
    }

    /// <summary>
    /// False when no third-place match exists.
    /// </summary>
    public bool IsThirdPlaceMatch(int vrpMatchId)
    {
        TournamentMatchDaySaved l_ThirdPlaceMatch = this.GetThirdPlaceMatch();
        return l_ThirdPlaceMatch != null && l_ThirdPlaceMatch.Pr_MatchId == vrpMatchId;
    }

    /// <summary>
    /// False when no final match exists.
    /// </summary>
    public bool IsFinalMatch(int vrpMatchId)
    {
        TournamentMatchDaySaved l_FinalMatch = this.GetFinalMatch();
        return l_FinalMatch != null && l_FinalMatch.Pr_MatchId == vrpMatchId;
    }

    /// <summary>
    /// Picks the scene from the competition type and the current stage's phase. The type is read
    /// from the loaded tournament data, not from the competition info. Once every stage is done
    /// there is no current stage, which leads to the main menu. Any type and phase pair not covered
    /// falls through to the exception at the end.
    /// </summary>
    public string GetNextSceneName()
    {
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        if (l_CurrentStageSaved == null)
        {
            // All stages are played - end game
            return "MainMenuScene";
        }

        En_TeamCompetitionType l_CompType = Pr_TournamentData.Pr_CompetitionType;
        // PlusLiga always goes to the table, before any stage lookup.
        if (l_CompType == En_TeamCompetitionType.PlusLiga)
        {
            return "TableScene";
        }

        TournamentStage l_CurrentStage = Pr_TournamentData.GetStageById(l_CurrentStageSaved.Pr_StageId);
        switch (l_CompType)
        {
            case En_TeamCompetitionType.CEV:
                En_TournamentPhase l_StageType = l_CurrentStage.Pr_Phase;
                switch (l_StageType)
                {
                    case En_TournamentPhase.Group:
                        return "TableScene";
                    case En_TournamentPhase.Playoffs:
                        return "PlayoffsScene";
                    case En_TournamentPhase.Quarterfinals:
                        return "MatchListScene";
                    case En_TournamentPhase.Semifinals:
                        return "SemiFinalsScene";
                    case En_TournamentPhase.Final:
                        TournamentMatchDaySaved l_FinalMatch = this.GetFinalMatch();
                        long l_PlayerTeamId = Pr_CompetitionInfo.Pr_PlayerTeamId;
                        // The win check runs before the completed check, so a final won by the
                        // player leads to the victory scene and a lost, finished final leads to
                        // the main menu.
                        if (l_FinalMatch.IsWinMatch(l_PlayerTeamId))
                        {
                            return "PlayerFinalVictoryScene";
                        }
                        else if (l_FinalMatch.Pr_MatchCompleted)
                        {
                            return "MainMenuScene";
                        }
                        else
                        {
                            return "FinalScene";
                        }
                    default:
                        break;
                }
                break;
            case En_TeamCompetitionType.NationsCup:
                En_TournamentPhase l_StageTypeNationsCup = l_CurrentStage.Pr_Phase;
                switch (l_StageTypeNationsCup)
                {
                    case En_TournamentPhase.Quarterfinals:
                    case En_TournamentPhase.Semifinals:
                    case En_TournamentPhase.OneSixteenth:
                    case En_TournamentPhase.OneEight:
                        return "TournamentBracketScene";
                    case En_TournamentPhase.Final:
                        TournamentMatchDaySaved l_FinalMatch = this.GetFinalMatch();
                        long l_PlayerTeamId = Pr_CompetitionInfo.Pr_PlayerTeamId;
                        if (l_FinalMatch.IsWinMatch(l_PlayerTeamId))
                        {
                            return "PlayerFinalVictoryScene";
                        }
                        else if (l_FinalMatch.Pr_MatchCompleted)
                        {
                            return "MainMenuScene";
                        }
                        else
                        {
                            return "TournamentBracketScene";
                        }
                    default:
                        break;
                }
                break;
            case En_TeamCompetitionType.WorldChampionship2018:
                En_TournamentPhase l_StageTypeWorldChampionship = l_CurrentStage.Pr_Phase;
                switch (l_StageTypeWorldChampionship)
                {
                    case En_TournamentPhase.RoundFirst:
                        return "TableScene";
                    case En_TournamentPhase.RoundSecond:
                        // In rounds two and three, the summary scene shows until the first match
                        // of the stage finishes; after that the table shows.
                        return IsAnyMatchFinishedInCurrentStageSaved() ? "TableScene" : "RoundSummaryScene";
                    case En_TournamentPhase.RoundThird:
                        return IsAnyMatchFinishedInCurrentStageSaved() ? "TableScene" : "RoundSummaryScene";
                    case En_TournamentPhase.Semifinals:
                        return "SemiFinalsScene";
                    case En_TournamentPhase.Final:
                        TournamentMatchDaySaved l_FinalMatch = this.GetFinalMatch();
                        long l_PlayerTeamId = Pr_CompetitionInfo.Pr_PlayerTeamId;
                        if (l_FinalMatch.IsWinMatch(l_PlayerTeamId))
                        {
                            return "PlayerFinalVictoryScene";
                        }
                        else if (l_FinalMatch.Pr_MatchCompleted)
                        {
                            return "MainMenuScene";
                        }
                        else
                        {
                            return "FinalScene";
                        }
                    default:
                        break;
                }
                break;
        }
        throw new System.Exception("Nieznany typ turnieju!");
    }

    /// <summary>
    /// Returns a top-bar title tag. Only WorldChampionship2018 rounds one to three get their own
    /// tags. Every other case, including a missing current stage or stage data, gets the
    /// group-phase tag.
    /// </summary>
    public string GetTopBarGroupPhaseTitleTag()
    {
        TournamentStageSaved l_CurrentStageSaved = Pr_TorunamentSaved.GetCurrentStage();
        if (l_CurrentStageSaved == null)
        {
            return "FAZA GRUPOWA";
        }

        TournamentStage l_CurrentStage = Pr_TournamentData.GetStageById(l_CurrentStageSaved.Pr_StageId);
        if (l_CurrentStage == null)
        {
            return "FAZA GRUPOWA";
        }

        En_TeamCompetitionType l_CompType = Pr_CompetitionInfo.Pr_CompetitionType;
        switch (l_CompType)
        {
            case En_TeamCompetitionType.WorldChampionship2018:
                switch (l_CurrentStage.Pr_Phase)
                {
                    case En_TournamentPhase.RoundFirst:
                        return "RUNDA 1";
                    case En_TournamentPhase.RoundSecond:
                        return "RUNDA 2";
                    case En_TournamentPhase.RoundThird:
                        return "RUNDA 3";
                    default:
                        return "FAZA GRUPOWA";
                }
        }

        return "FAZA GRUPOWA";
    }

    #endregion private methods

    #endregion methods
}
