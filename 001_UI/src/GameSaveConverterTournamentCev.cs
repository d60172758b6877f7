/*
 * Rebuilds a TournamentSaved from an old-format GameStateData, for either the CEV tournament
 * definition or a random one. ConvertOldTournament first creates stage 0 from the old group
 * participants and marks group matches as played from their MatchPlayed records. It then walks the
 * knockout stages in order up to the old game's current phase, marking each earlier stage
 * completed and building the next one. Last, it maps the old current match list onto new match ids
 * to copy results. Pr_Stages is read by position, so stages must be appended in stage-number
 * order, starting with stage 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSaveConverterTournamentCev {


    /// <summary>
    /// Per-phase match counts used to shift an old phase-local match id into one running id
    /// sequence across all stages.
    /// </summary>
    static int vrcMatchesCountOnGroup = 24;
    static int vrcMatchesCountOnPlayoffs = 4;
    static int vrcMathcesCountOnQuarterFinals = 4;
    static int vrcMatchesCountOnSemiFinals = 2;
    static int vrcMatchesCoundOnFinals = 2;

	/// <summary>
	/// Each phase past Group completes the previous stage and creates the next one; the stage at
	/// the old phase is also passed to TryToFillStageWithTeamsFromCurrentMatchData. For example,
	/// old phase Quarterfinals: stage 0 is completed, stage 1 is created and completed, stage 2 is
	/// created and then filled from current match data if it has no matches.
	/// </summary>
	public static TournamentSaved ConvertOldTournament(TeamsDataManager vrpTeams, GameStateData vrpOldGame)
	{
		TournamentSaved vrlSave = new TournamentSaved();
        vrlSave.Pr_IsConverted = true;
        vrlSave.Pr_IsConvertedRandom = vrpOldGame.Pr_RandomTournament;
		// A converted random tournament loads a random definition; otherwise the CEV one is
		// loaded.
		vrlSave.Pr_Tournament = (!vrlSave.Pr_IsConvertedRandom) ? TournamentManager.LoadTournamentOfType(En_TeamCompetitionType.CEV) : TournamentManager.LoadTournamentRandom();
		FillStage0WithTeams(vrlSave, vrpOldGame);
		FillStageWithMatchesPlayedData(vrlSave, vrlSave.Pr_Stages[0], vrpOldGame);
		if(vrpOldGame.Pr_TournamentPhase != En_TournamentPhase.Group)
		{
			vrlSave.Pr_Stages[0].Pr_StageCompleted = true;
			CreateAndFillStageWithTeamsAndMatches(vrlSave, 1, vrpOldGame);
			if (vrpOldGame.Pr_TournamentPhase != En_TournamentPhase.Playoffs)
			{
				vrlSave.Pr_Stages[1].Pr_StageCompleted = true;
				CreateAndFillStageWithTeamsAndMatches(vrlSave, 2, vrpOldGame);
				if (vrpOldGame.Pr_TournamentPhase != En_TournamentPhase.Quarterfinals)
				{
					vrlSave.Pr_Stages[2].Pr_StageCompleted = true;
					CreateAndFillStageWithTeamsAndMatches(vrlSave, 3, vrpOldGame);
					if (vrpOldGame.Pr_TournamentPhase != En_TournamentPhase.Semifinals)
					{
						vrlSave.Pr_Stages[3].Pr_StageCompleted = true;
						CreateAndFillStageWithTeamsAndMatches(vrlSave, 4, vrpOldGame);
						TryToFillStageWithTeamsFromCurrentMatchData(vrlSave, 4, vrpOldGame);
					}else{
						TryToFillStageWithTeamsFromCurrentMatchData(vrlSave, 3, vrpOldGame);
					}
				}else{
					TryToFillStageWithTeamsFromCurrentMatchData(vrlSave, 2, vrpOldGame);
				}
			}else{
				TryToFillStageWithTeamsFromCurrentMatchData(vrlSave, 1, vrpOldGame);
			}
		}

        // Matches already marked completed are skipped here, so running this after TryToFill...
        // does not add set history twice.
        FillAllKnownMatches(vrlSave, vrpOldGame);
        
		return vrlSave;
	}

    /// <summary>
    /// Sorts a copy of the stage's matches by id, so index n gives the n-th lowest id and the
    /// stage's own list keeps its order. An index at or past the count throws.
    /// </summary>
    private static TournamentMatchDay FindMatchDayWithIndex(TournamentStage vrpStage, int vrpIndex)
    {
        List<TournamentMatchDay> vrlMatches = new List<TournamentMatchDay>(vrpStage.Pr_Matches);
        vrlMatches.Sort((x, y) => x.Pr_MatchId.CompareTo(y.Pr_MatchId));
        return vrlMatches[vrpIndex];
    }

    /// <summary>
    /// Only acts when the saved stage has no matches, which happens when FillStageWithTeams could
    /// not resolve any team pair from the definition. Old current matches are then paired, in list
    /// order, with the stage's matches in ascending id order. For example, with stage ids 30 and
    /// 31, the first old match gets id 30 and the second gets id 31. The team ids are taken as they
    /// are in the old match.
    /// </summary>
    private static void TryToFillStageWithTeamsFromCurrentMatchData(TournamentSaved vrpDataSaved, int vrpStageNumber, GameStateData vrpOldGame)
	{
		TournamentStageSaved vrlSaveStage = vrpDataSaved.Pr_Stages.Find(vrlStageFind => vrlStageFind.Pr_StageId == vrpStageNumber);
		TournamentStage vrlStage = vrpDataSaved.Pr_Tournament.GetStageById(vrpStageNumber);
		// If the stage has not been appended yet, a saved copy is built from the definition and
		// added at the end.
		if (vrlSaveStage == null)
		{
            vrlSaveStage = new TournamentStageSaved();
			vrlStage.FillSave(vrlSaveStage);
			vrpDataSaved.Pr_Stages.Add(vrlSaveStage);
		}
		if (vrlSaveStage.Pr_Matches.Count == 0)
		{
			List<TournamentMatchDaySaved> vrlMatchesSave = new List<TournamentMatchDaySaved>();
			int vrlMatchIndex = 0;
			foreach (TournamentMatch vrlMatch in vrpOldGame.Pr_MatchesList)
		    {
				TournamentMatchDaySaved vrlMatchSave = new TournamentMatchDaySaved();
				TournamentMatchDay vrlMatchFromStage = FindMatchDayWithIndex(vrlStage, vrlMatchIndex);
				vrlMatchSave.Pr_MatchId = vrlMatchFromStage.Pr_MatchId;
				vrlMatchSave.Pr_TeamFirstId = vrlMatch.Pr_TeamAId;
				vrlMatchSave.Pr_TeamSecondId = vrlMatch.Pr_TeamBId;
				vrlMatchesSave.Add(vrlMatchSave);
		      	vrlMatchIndex++;
		   	}
			vrlSaveStage.Pr_StageFilled = true;
			vrlSaveStage.Pr_Matches.AddRange(vrlMatchesSave);
			// Results can only be copied once the match entries exist, so this call has to come
			// after the AddRange above.
			FillAllKnownMatches(vrpDataSaved, vrpOldGame);
			vrlSaveStage.CheckIfStageCompleted();

		}
	}

    /// <summary>
    /// The saved stage is appended before it is filled, so when calls go in stage order its index
    /// in Pr_Stages equals the stage number.
    /// </summary>
    private static void CreateAndFillStageWithTeamsAndMatches(TournamentSaved vrpDataSaved, int vrpStageNumber, GameStateData vrpOldGame)
	{
		TournamentStageSaved vrlCurrentStageSaved = new TournamentStageSaved();
		TournamentStage vrlCurrentStage = vrpDataSaved.Pr_Tournament.GetStageById(vrpStageNumber);
		vrlCurrentStage.FillSave(vrlCurrentStageSaved);
		vrpDataSaved.Pr_Stages.Add(vrlCurrentStageSaved);
		FillStageWithTeams(vrpDataSaved, vrlCurrentStageSaved, vrlCurrentStage);
		FillStageWithMatchesPlayedData(vrpDataSaved, vrlCurrentStageSaved, vrpOldGame);
		vrlCurrentStageSaved.CheckIfStageCompleted();
	}

    /// <summary>
    /// A definition match is kept only if it has both a first-team and a second-team entry and both
    /// resolve to an id other than -1. Others are dropped, so the stage can end with fewer or zero
    /// matches, yet it is still marked filled.
    /// </summary>
    private static void FillStageWithTeams(TournamentSaved vrpDataSaved, TournamentStageSaved vrpCurrentStageSaved, TournamentStage vrpCurrentStage)
	{
		List<TournamentMatchDaySaved> vrlMatchesSave = new List<TournamentMatchDaySaved>();
		foreach (TournamentMatchDay vrlMatch in vrpCurrentStage.Pr_Matches)
		{
			TournamentMatchDaySaved vrlMatchSave = new TournamentMatchDaySaved();
			vrlMatchSave.Pr_MatchId = vrlMatch.Pr_MatchId;
			TournamentMatchTeam vrlTeamFirst = vrlMatch.Pr_Teams.Find(vrlTeamInfo => vrlTeamInfo.Pr_TeamFirst == true);
			TournamentMatchTeam vrlTeamSecond = vrlMatch.Pr_Teams.Find(vrlTeamInfo => vrlTeamInfo.Pr_TeamFirst == false);
			if(vrlTeamFirst != null && vrlTeamSecond != null)
			{
				vrlMatchSave.Pr_TeamFirstId = TournamentTeamsFiller.GetTeamIdFromTournamentMatchTeam(vrpDataSaved, vrlTeamFirst);
				vrlMatchSave.Pr_TeamSecondId =  TournamentTeamsFiller.GetTeamIdFromTournamentMatchTeam(vrpDataSaved, vrlTeamSecond);
				if (vrlMatchSave.Pr_TeamFirstId == -1 || vrlMatchSave.Pr_TeamSecondId == -1)
				{
					continue;
				}else{
					vrlMatchesSave.Add(vrlMatchSave);
				}
			}

		}
		vrpCurrentStageSaved.Pr_StageFilled = true;
		vrpCurrentStageSaved.Pr_Matches.AddRange(vrlMatchesSave);
	}


	/// <summary>
	/// Every old current match is converted using the old game's single current phase. An id with
	/// no mapping throws. Only ended matches whose new entry exists and is not yet completed are
	/// updated, and the first team is marked as winner when its id equals the old winner id.
	/// </summary>
	private static void FillAllKnownMatches(TournamentSaved vrpData, GameStateData vrpOldGame)
	{
		En_TournamentPhase vrlTournamentPhase = vrpOldGame.Pr_TournamentPhase;
		foreach(TournamentMatch vrlMatch in vrpOldGame.Pr_MatchesList)
		{
			int vrlIdMatchNew =  CovertOldMatchIdToNewMatchId(vrlMatch.Pr_MatchId, vrlTournamentPhase);
			TournamentMatchDaySaved vrlMatchFound = vrpData.FindMatchById(vrlIdMatchNew);
			if(vrlMatchFound != null && vrlMatch.IsMatchEnded() && !vrlMatchFound.Pr_MatchCompleted)
			{
				vrlMatchFound.Pr_MatchCompleted = true;
				if(vrlMatchFound.Pr_TeamFirstId == vrlMatch.GetWinTeamId())
				{
					vrlMatchFound.Pr_TeamFirstWon = true;
				}else{
					vrlMatchFound.Pr_TeamFirstWon = false;
				}

				// The old sets won per team serve as the scores from which the set history is
				// simulated.
				SimulateMatchResults(vrlMatchFound, vrlMatch.Pr_TeamASetsWon,  vrlMatch.Pr_TeamBSetsWon, vrlMatch.Pr_TeamAId, vrlMatch.Pr_TeamBId);
			}

		}
	}


	/// <summary>
	/// Knockout stages hold matches directly and look up the later meeting of a pair (vrpFirst
	/// false). Group stages look up the first meeting, and each group's standings are re-sorted
	/// after its matches are marked. The winner is compared in whichever orientation the played
	/// record lists the saved first team.
	/// </summary>
	private static void FillStageWithMatchesPlayedData(TournamentSaved vrpData, TournamentStageSaved vrpCurrentStage, GameStateData vrpOldGame)
	{
		if(vrpCurrentStage.ContainsMatches())
		{
			foreach(TournamentMatchDaySaved vrlMatchSaved in vrpCurrentStage.Pr_Matches)
			{
				MatchPlayed vrlMatchPlayed = FindMatchBetweenTeams(vrlMatchSaved.Pr_TeamFirstId, vrlMatchSaved.Pr_TeamSecondId, vrpOldGame, false);
				if(vrlMatchPlayed != null)
				{
					vrlMatchSaved.Pr_MatchCompleted = true;
					if(vrlMatchPlayed.Pr_TeamAId == vrlMatchSaved.Pr_TeamFirstId)
					{
						vrlMatchSaved.Pr_TeamFirstWon = vrlMatchPlayed.Pr_TeamAScore > vrlMatchPlayed.Pr_TeamBScore;
					}else{
						vrlMatchSaved.Pr_TeamFirstWon = vrlMatchPlayed.Pr_TeamBScore > vrlMatchPlayed.Pr_TeamAScore;
                    }
                    
                    SimulateMatchResults(vrlMatchSaved, vrlMatchPlayed.Pr_TeamAScore, vrlMatchPlayed.Pr_TeamBScore, vrlMatchPlayed.Pr_TeamAId, vrlMatchPlayed.Pr_TeamBId);

				}
			}
		}else if(vrpCurrentStage.ContainsGroups())
		{
			foreach(TournamentGroupSaved vrlGroupSaved in vrpCurrentStage.Pr_Groups)
			{
				foreach(TournamentMatchDaySaved vrlMatchSaved in vrlGroupSaved.Pr_Matches)
				{
					MatchPlayed vrlMatchPlayed = FindMatchBetweenTeams(vrlMatchSaved.Pr_TeamFirstId, vrlMatchSaved.Pr_TeamSecondId, vrpOldGame, true);
					if(vrlMatchPlayed != null)
					{
						vrlMatchSaved.Pr_MatchCompleted = true;
						if(vrlMatchPlayed.Pr_TeamAId == vrlMatchSaved.Pr_TeamFirstId)
						{
							vrlMatchSaved.Pr_TeamFirstWon = vrlMatchPlayed.Pr_TeamAScore > vrlMatchPlayed.Pr_TeamBScore;
						}else{
							vrlMatchSaved.Pr_TeamFirstWon = vrlMatchPlayed.Pr_TeamBScore > vrlMatchPlayed.Pr_TeamAScore;
                        }

                        SimulateMatchResults(vrlMatchSaved, vrlMatchPlayed.Pr_TeamAScore, vrlMatchPlayed.Pr_TeamBScore, vrlMatchPlayed.Pr_TeamAId, vrlMatchPlayed.Pr_TeamBId);

                    }
				}

				TournamentManager.SortTeamsOnGroup(vrpData.Pr_Tournament, vrlGroupSaved);
			}
		}
	}

    /// <summary>
    /// Appends fabricated sets to the match's existing history with running indexes from 0. The
    /// losing side's sets come first, then the winner's. For example, A 3 : B 1 gives one set for
    /// B, then three for A, four entries in all. Each entry passes 25 and a random whole number
    /// from 10 to 21, since the int Random.Range excludes its upper bound.
    /// </summary>
    private static void SimulateMatchResults(TournamentMatchDaySaved vrpMatch, int vrpTeamAScore, int vrpTeamBScore, int vrpTeamAId, int vrpTeamBId)
    {
        int vrlIndex = 0;

        if (vrpTeamBScore < vrpTeamAScore)
        {
            for (int vrlA = 0; vrlA < vrpTeamBScore; vrlA++)
            {
                vrpMatch.Pr_Sets.Add(new GameRulesSetHistoryEntryNew(vrlIndex++, vrpTeamBId, 25, Mathf.RoundToInt(UnityEngine.Random.Range(10, 22))));
            }
        }
        else {
            for (int vrlA = 0; vrlA < vrpTeamAScore; vrlA++)
            {
                vrpMatch.Pr_Sets.Add(new GameRulesSetHistoryEntryNew(vrlIndex++, vrpTeamAId, 25, Mathf.RoundToInt(UnityEngine.Random.Range(10, 22))));
            }
        }

        if (vrpTeamBScore > vrpTeamAScore)
        {
            for (int vrlA = 0; vrlA < vrpTeamBScore; vrlA++)
            {
                vrpMatch.Pr_Sets.Add(new GameRulesSetHistoryEntryNew(vrlIndex++, vrpTeamBId, 25, Mathf.RoundToInt(UnityEngine.Random.Range(10, 22))));
            }
        }
        else {
            for (int vrlA = 0; vrlA < vrpTeamAScore; vrlA++)
            {
                vrpMatch.Pr_Sets.Add(new GameRulesSetHistoryEntryNew(vrlIndex++, vrpTeamAId, 25, Mathf.RoundToInt(UnityEngine.Random.Range(10, 22))));
            }
        }

    }

	/// <summary>
	/// Searches team A's played list first. If nothing is found there, it searches team B's list,
	/// where the pair is recorded from B's side.
	/// </summary>
	private static MatchPlayed FindMatchBetweenTeams(long vrpTeamAId, long vrpTeamBId, GameStateData vrpOldGame, bool vrpFirst)
	{
		MatchPlayed vrlMatchFindedFirst = FindMatchBetweenTeamsForce(vrpTeamAId, vrpTeamBId, true, vrpOldGame, vrpFirst);
		if(vrlMatchFindedFirst == null)
		{
			return FindMatchBetweenTeamsForce(vrpTeamAId, vrpTeamBId, false, vrpOldGame, vrpFirst);
		}
		return vrlMatchFindedFirst;
	}
		
	private static MatchPlayed FindMatchBetweenTeamsForce(long vrpTeamAId, long vrpTeamBId, bool vrpForceFirst, GameStateData vrpOldGame, bool vrpFirst)
	{
		long vrlTeamA = (vrpForceFirst) ? vrpTeamAId : vrpTeamBId;
		long vrlTeamB = (vrpForceFirst) ? vrpTeamBId : vrpTeamAId;
		List<TournamentParticipant> vrlParticipants = vrpOldGame.Pr_TournamentParticipantsList;
		// The participant is chosen by the first id of the current orientation, but the filter
		// below always uses the original A, B order.
		TournamentParticipant vrlTeamFound = vrlParticipants.Find(vrlTeamFind => vrlTeamFind.Pr_TeamId == vrlTeamA); 
		List<MatchPlayed> vrlMatchesPlayed = vrlTeamFound.Pr_MatchPlayedList;
		List<MatchPlayed> vrlMatchesFinded = vrlMatchesPlayed.FindAll(vrlMatchPlayed => vrlMatchPlayed.FindMatch((int)vrpTeamAId, (int)vrpTeamBId));
		if(vrlMatchesFinded == null || vrlMatchesFinded.Count == 0)
		{
			return null;
		}
		// vrpFirst selects the group meeting (first record); otherwise the second record is the
		// knockout meeting. For example, two group A teams that met again in the playoffs have two
		// records, and the knockout lookup takes index 1.
		if(vrlMatchesFinded.Count == 1)
		{
			// A single record for a knockout pair that shared a group is the group meeting, so
			// the knockout match has not been played yet.
			if(!vrpFirst && AreTeamsInSameGroup(vrpTeamAId, vrpTeamBId, vrpOldGame))
			{
				return null;
			}
			return vrlMatchesFinded[0];
		}else{
			return (vrpFirst) ? vrlMatchesFinded[0] : vrlMatchesFinded[1];
		}
	}

    /// <summary>
    /// Must run first, because it appends stage 0 and then reads it back as Pr_Stages[0]. Each
    /// group's teams are copied with their old standings, and both start and end positions are set
    /// to the team's order in the old participant list. After that, the group matches are generated
    /// from the definition.
    /// </summary>
    private static void FillStage0WithTeams(TournamentSaved vrpData, GameStateData vrpOldGame)
	{
		TournamentStageSaved vrlStage0Save = new TournamentStageSaved();
		TournamentStage vrlStage0 = vrpData.Pr_Tournament.GetStageById(0);
		vrlStage0.FillSave(vrlStage0Save);
		vrpData.Pr_Stages.Add(vrlStage0Save);
		TournamentStageSaved vrlStageStart = vrpData.Pr_Stages[0];
		List<TournamentGroupSaved> vrlGroups = new List<TournamentGroupSaved>();
	    foreach (var vrlGr in vrlStage0.Pr_Groups)
        {
            TournamentGroupSaved vrlGroupSaved = new TournamentGroupSaved();
            vrlGr.FillSave(vrlGroupSaved);

            List<TournamentParticipant> vrlParticipant = GetTeamsForGroupId(vrlGroupSaved.Pr_GroupId, vrpOldGame);
			for(int vrlIt = 0; vrlIt <  vrlParticipant.Count; vrlIt++)
			{
				var vrlP = vrlParticipant[vrlIt];
                TournamentGroupTeamInfo vrlGroupInfo = new TournamentGroupTeamInfo();
                vrlGroupInfo.Pr_TeamId = vrlP.Pr_TeamId;
                vrlGroupInfo.Pr_PosStarting = vrlIt;
                vrlGroupInfo.Pr_PosEnding = vrlIt;
                vrlGroupInfo.Pr_Points = vrlP.Pr_Points;
                vrlGroupInfo.Pr_SetsWon = vrlP.Pr_SetsWon;
                vrlGroupInfo.Pr_SetsLost = vrlP.Pr_SetsLost;
                vrlGroupInfo.Pr_MatchesWon = vrlP.Pr_MatchesWon; 
				vrlGroupInfo.Pr_MatchesLost = vrlP.Pr_MatchesLost;
				vrlGroupInfo.Pr_SmallPointsScored = vrlP.Pr_SmallPointsScored;
				vrlGroupInfo.Pr_SmallPointsLost = vrlP.Pr_SmallPointsLost;
				vrlGroupInfo.Pr_MatchesWon_ThreeTwo = vrlP.Pr_MatchesWon_3_2;
				vrlGroupInfo.Pr_MatchesLost_TwoThree = vrlP.Pr_MatchesLost_2_3;
                vrlGroupSaved.Pr_TeamsInfo.Add(vrlGroupInfo);
            }

            vrlGroups.Add(vrlGroupSaved);
        }
        vrlStageStart.Pr_Groups.AddRange(vrlGroups);
		TournamentTeamsFiller.FillMatchesOnGroup(vrpData, vrlStage0, vrlGroups);
	}

	private static bool AreTeamsInSameGroup(long vrpTeamAId, long vrpTeamBId, GameStateData vrpOldGame)
	{
		// Only group ids 0 to 3 are checked, matching the four letters GetTeamsForGroupId knows.
		for(int vrlGroupId = 0; vrlGroupId <= 3; vrlGroupId++)
		{
			List<TournamentParticipant> vrlGroup = GetTeamsForGroupId(vrlGroupId, vrpOldGame);
			if(vrlGroup.Exists(vrlP => vrlP.Pr_TeamId == vrpTeamAId) && vrlGroup.Exists(vrlP => vrlP.Pr_TeamId == vrpTeamBId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Maps 0–3 to group letters "A"–"D"; any other id falls back to "A".
	/// </summary>
	private static List<TournamentParticipant> GetTeamsForGroupId(int vrpId, GameStateData vrpOldGame)
	{
		string vrlExpectedId = "A";
        switch (vrpId)
        {
            case 0:
                vrlExpectedId = "A";
                break;
            case 1:
                vrlExpectedId = "B";
                break;
            case 2:
                vrlExpectedId = "C";
                break;
            case 3:
                vrlExpectedId = "D";
                break;
        }

        return TournamentParticipant.GetTournamentParticipantForGroupId(vrpOldGame.Pr_TournamentParticipantsList, vrlExpectedId);
    }


    private static Dictionary<int,int> vrcMatchesGroupsIds = new Dictionary<int, int>()
    {
		{0,0},
		{1,1},
		{2,12},
		{3,13},
		{4,6},
		{5,7},
		{6,18},
		{7,19},
		{8,2},
		{9,3},
		{10,14},
		{11,15},
		{12,8},
		{13,9},
		{14,20},
		{15,21},
		{16,4},
		{17,5},
		{18,10},
		{19,11},
		{20,16},
		{21,17},
		{22,22},
		{23,23}
    }; 

	/// <summary>
	/// Knockout ids are offset by the match counts of all earlier phases. For example,
	/// Quarterfinals old id 1 gives 24 + 4 + 1 = 29, and Final old id 1 gives 24 + 4 + 4 + 2 + 1 =
	/// 35. A phase outside the switch gives -1, which raises the exception below.
	/// </summary>
	public static int CovertOldMatchIdToNewMatchId(int vrpOldMatchId, En_TournamentPhase vrpPhase)
	{
        
        int vrlResult = -1;
		if(vrpPhase == En_TournamentPhase.Group)
		{
			vrlResult = ConvertOldMatchIdToNewMatchIdForGroupPhase(vrpOldMatchId);
		}else{
			vrlResult = ConvertOldMatchIdTonewMatchForOtherPhase(vrpOldMatchId, vrpPhase);
        }
        if(vrlResult == - 1)
		{
			throw new System.Exception("NIEPOPRAWNY NOWY ID ! - stary id meczu : " + vrpOldMatchId);
		}
		return vrlResult;
	}

	private static int ConvertOldMatchIdTonewMatchForOtherPhase(int vrpOldMatchID, En_TournamentPhase vrpPhase)
	{
		switch(vrpPhase)
		{
		case En_TournamentPhase.Playoffs:
			return vrcMatchesCountOnGroup + vrpOldMatchID;
		case En_TournamentPhase.Quarterfinals:
			return vrcMatchesCountOnGroup + vrcMatchesCountOnPlayoffs + vrpOldMatchID;
			
		case En_TournamentPhase.Semifinals:
			return vrcMatchesCountOnGroup + vrcMatchesCountOnPlayoffs +  vrcMathcesCountOnQuarterFinals + vrpOldMatchID;

		case En_TournamentPhase.Final:
			return vrcMatchesCountOnGroup + vrcMatchesCountOnPlayoffs +  vrcMathcesCountOnQuarterFinals + vrcMatchesCountOnSemiFinals + vrpOldMatchID;
		}
		return -1;
	}

	private static int ConvertOldMatchIdToNewMatchIdForGroupPhase(int vrpOldMatchID)
	{
		return vrcMatchesGroupsIds[vrpOldMatchID];
	}
}
