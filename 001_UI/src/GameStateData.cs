/*
 * Settable snapshot of a saved tournament; WorldTournament.SaveTournament fills most of it and
 * LoadTournament reads it back, passing the object to the current phase's SaveState and LoadState.
 */
using System.Collections.Generic;

/// <summary>
/// Obiekt przechowujacy zapisany stan gry
/// </summary>
public class GameStateData
{
    public GameStateData ()
    {

    }

	public En_GameType Pr_GameType { get; set; }

	public int Pr_PlayerTeamId { get; set; }

	public int Pr_OtherTeamId { get; set; }

	public bool Pr_GameOverPopupHasBeenShowed { get; set; }

    public En_TournamentPhase Pr_TournamentPhase { get; set; }

	public En_DifficultyLevel Pr_TournamentDifficulty { get; set; }

    public int Pr_SetLength { get; set; }

    public int Pr_TieBreakLength { get; set; }

    public bool Pr_RandomTournament { get; set; }

    /// <summary>
    /// WorldTournament.SaveTournament stores its live participant list here by reference, not a
    /// copy.
    /// </summary>
    public List<TournamentParticipant> Pr_TournamentParticipantsList { get; set; }

    public List<TournamentMatch> Pr_MatchesList { get; set; }
}
