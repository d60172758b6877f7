/*
 * A single-match mode that fulfils the I_Tournament contract with one fixture between the player's
 * team and one opponent. Teams are loaded from the XML team data with player names, player first
 * and opponent second. A new game builds match id 0 dated now. A loaded game restores settings,
 * ids and the match list from GameStateData and then reloads teams. Tournament-only queries return
 * fixed counts, null or empty values. Progress queries all read the ended state of that one match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QuickMatch : I_Tournament
{
    /// <summary>
    /// Index 0 is the player's team and index 1 the opponent; GetPlayerTeamId and the generated
    /// match rely on this order.
    /// </summary>
    private List<Team> vrcTeamList;
    private List<TournamentMatch> vrcMatchesList;
    
    /// <summary>
    /// Private and only ever set to false here, so IsPlayerTeamUp always returns false.
    /// </summary>
    private bool vrcPlayerTeamIsUp {get;set;}
    private int vrcSetLength {get;set;}
    private int vrcTieBreakLength {get;set;}

    private En_DifficultyLevel vrcTournamentDifficulty { get; set; }

    private int vrcPlayerTeamId { get; set; }

    private int vrcOtherTeamId { get; set; }

    /// <summary>
    /// LoadTournament must run first, because LoadTeams uses the team ids it restores. The match
    /// list comes from the save and is not regenerated.
    /// </summary>
    public QuickMatch(GameStateData vrpGameState) //Konstruktor odpowiedzialny za dane wczytywane z zapisu dla meczu.
    {
        vrcPlayerTeamIsUp = false;
        LoadTournament(vrpGameState);
        LoadTeams(vrcPlayerTeamId, vrcOtherTeamId);
    }

    public QuickMatch(int vrpPlayerTeamId, int vrpOtherTeamId, int vrpSetLength, int vrpTieBreakLength, En_DifficultyLevel vrpDifficulty)
    {
        vrcPlayerTeamIsUp = false;

        vrcPlayerTeamId = vrpPlayerTeamId;
        vrcOtherTeamId = vrpOtherTeamId;

        // Teams load before GenerateDataForPhase, which reads them from the list.
        LoadTeams(vrcPlayerTeamId, vrcOtherTeamId);
        vrcSetLength = vrpSetLength;
        vrcTieBreakLength = vrpTieBreakLength;
        vrcTournamentDifficulty = vrpDifficulty;
        GenerateDataForPhase();
    }

    private void GenerateDataForPhase()
    {
        vrcMatchesList = new List<TournamentMatch>();
        TournamentMatch vrlMatch;

        // Id 0 is what UpdateMatch later matches on, and the date is the local time of creation.
        vrlMatch = new TournamentMatch()
        {
            Pr_TeamA = vrcTeamList[0],
            Pr_TeamB = vrcTeamList[1],
            Pr_MatchDate = DateTime.Now,
            Pr_MatchId = 0
        };

        vrcMatchesList.Add(vrlMatch);
    }

    /// <summary>
    /// Reads the XML team data afresh on every call and keeps only the two requested teams.
    /// </summary>
    private void LoadTeams(int vrpPlayerTeamid, int vrpOtherTeamId)
    {
        List<Team> vrlTeamList = TeamDataLoader.LoadTeamsDataFromXML();
        TeamPlayersLoader.LoadPlayerNames(ref vrlTeamList);

        vrcTeamList = new List<Team>();
        vrcTeamList.Add(Team.FindTeamById(vrlTeamList, vrpPlayerTeamid));
        vrcTeamList.Add(Team.FindTeamById(vrlTeamList, vrpOtherTeamId));

    }

    public bool CheckIfPhaseFinished()
    {
        return GetQuickMatch().IsMatchEnded();
    }

    public bool CheckIfPhaseStarted()
    {
        // Reports started under the same condition as finished: once the single match has ended.
        return CheckIfPhaseFinished();
    }

    public TournamentMatch GetClosestMatchToPlay(int vrpTeamId) //Id teamu nie potrzebne.
    {
        // The team id is ignored. This returns null after the match ends, otherwise the match.
        return GetQuickMatch().IsMatchEnded() ? null : GetQuickMatch();
    }

    public En_TournamentPhase GetCurrentPhase()
    {
        return En_TournamentPhase.QuickMatch;
    }

    /// <summary>
    /// Fixed as one group of two teams, matching the two-team list.
    /// </summary>
    public int GetGroupCount()
    {
        return 1;
    }

    public I_TournamentPhase GetLastPhaseLogic()
    {
        return null;
    }

    public List<TournamentMatch> GetMatchesList()
    {
        return vrcMatchesList;
    }

    public TournamentMatch GetNextMatchToPlay()
    {
        return GetQuickMatch().IsMatchEnded() ? null : GetQuickMatch();
    }

    public int GetPhaseCount()
    {
        return 1;
    }

    public I_TournamentPhase GetPhaseLogic()
    {
        return null;
    }

    /// <summary>
    /// Null here, as with the schedule and phase logic, so callers must check before use.
    /// </summary>
    public List<TournamentParticipant> GetTournamentParticipants()
    {
        return null;
    }

    /// <summary>
    /// Reads list index 0, the player's team, not the stored id.
    /// </summary>
    public int GetPlayerTeamId()
    {
        return vrcTeamList[0].Pr_TeamId;
    }

    public int GetSetLength()
    {
        return vrcSetLength;
    }

    public int GetTieBreakLength()
    {
        return vrcTieBreakLength;
    }

    public int GetTeamsOnGroup()
    {
        return 2;
    }

    public En_DifficultyLevel GetTournamentDifficulty()
    {
        return vrcTournamentDifficulty;
    }

    public I_TournamentSchedule GetTournamentSchedule()
    {
        return null;
    }

    public List<Team> GetTournamentTeams()
    {
        return vrcTeamList;
    }

    public bool IsGameOver()
    {
        return false;
    }

    public bool IsGameOverPopupHasBeenShowed()
    {
        return true; //Ucinamy efekty połączenie z wynikami.
    }

    public bool IsPlayerTeamUp()
    {
        return vrcPlayerTeamIsUp;
    }

    public void ProceedToNextPhase()
    {
        //Na razie nie robimy nic, ucinamy efekty połączone z wynikami.
    }

    public void SetGameOverPopupIsShown()
    {
        //Na razie nie robimy nic, ucinamy efekty połączone z wynikami.
    }

    public string GetCurrentPhaseSceneName()
    {
        return string.Empty; //Bezsensu opcja, nie ma żadnych updateów odzwierciedlających jakieś pozycje drabinki Quicka.
    }

    public void SetTournamentParticipants(List<TournamentParticipant> vrpTournamentParticipantsList)
    {
        //Bezsensu opcja, tylko jeden mecz, nie quicka, z quicka można zaczynać.
    }

    public void SetMatchResult(TournamentMatch vrpMatch, int vrpTeamASmallPoints, int vrpTeamBSmallPoints)
    {
        //Bezsensu opcja, tylko jeden mecz, nie quicka, z quicka można zaczynać.
    }

    /// <summary>
    /// Restores data only. Teams must be reloaded afterwards, as the save constructor and
    /// ReloadTournamentTeams do.
    /// </summary>
    public void LoadTournament(GameStateData vrpStateData)
    {
        vrcSetLength = vrpStateData.Pr_SetLength;
        vrcTournamentDifficulty = vrpStateData.Pr_TournamentDifficulty;
        vrcTieBreakLength = vrpStateData.Pr_TieBreakLength;
        vrcMatchesList = vrpStateData.Pr_MatchesList;
        vrcPlayerTeamId = vrpStateData.Pr_PlayerTeamId;
        vrcOtherTeamId = vrpStateData.Pr_OtherTeamId;
    }

    public void SaveTournament(ref GameStateData vrpStateData)
    {
        vrpStateData.Pr_SetLength = vrcSetLength;
        vrpStateData.Pr_TieBreakLength = vrcTieBreakLength;
        vrpStateData.Pr_TournamentDifficulty = vrcTournamentDifficulty;
        // Records this mode in the save alongside the match and team ids.
        vrpStateData.Pr_GameType = GetGameType();

        vrpStateData.Pr_MatchesList = vrcMatchesList;

        vrpStateData.Pr_PlayerTeamId = vrcPlayerTeamId;
        vrpStateData.Pr_OtherTeamId = vrcOtherTeamId;
    }


    public En_GameType GetGameType()
    {
        return En_GameType.QUICK_MATCH;
    }

    private TournamentMatch GetQuickMatch() 
    {
        // A loaded save must contain at least one match, or this throws.
        return vrcMatchesList[0]; //Na sztywno, że zawsze to będie jeden mecz.
    }

    /// <summary>
    /// Replaces vrcTeamList with newly loaded teams; the stored match's Pr_TeamA and Pr_TeamB are
    /// not updated here.
    /// </summary>
    public void ReloadTournamentTeams()
    {
        LoadTeams(vrcPlayerTeamId, vrcOtherTeamId);
    }


    public void UpdateMatch(TournamentMatch vrpMatch)
    {
        // Replaces the match with the same id; an unknown id is ignored.
        TournamentMatch vrlMatch = vrcMatchesList.Find(x => x.Pr_MatchId == vrpMatch.Pr_MatchId);
        if (vrlMatch != null)
        {
            int vrlIndex = vrcMatchesList.IndexOf(vrlMatch);
            vrcMatchesList[vrlIndex] = vrpMatch;
        }
    }

    //Allows to play in the same time with simulation. To allow to wait to click end mecz and count points after watching animation.
    public void PlayMatchInTheSameTime(TournamentMatch vrpClosestMatchToPlay)
    {
        //Nie potrzebujemy bo Quick to wygrana per partia a nie per set.
    }

    public void SetRandomMatchResult(TournamentMatch vrpMatch)
    {
    }

    public TournamentMatch GetLastMatchEnded(int vrpTeamId)
    {
        // The team id is ignored, and null is returned until the match has ended.
        return GetQuickMatch().IsMatchEnded() ? GetQuickMatch() : null; //Bo tylko jeden mecz
    }
}
