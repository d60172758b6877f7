/*
 * Holds one saved team competition, written to and read from XML under a GameSaveCompetitionInfo
 * root, together with the tournament state and statistics. The live match data is excluded from
 * the XML. The team-selection query and its undo defer to that match data when it is set;
 * otherwise a player team id of 0 is treated as "no team chosen yet".
 */
using System;
using System.Xml.Serialization;

[XmlRootAttribute("GameSaveCompetitionInfo")]
public class GameSaveCompetitionInfo
{
    [XmlElement("GameType")]
    public En_TeamCompetitionType Pr_CompetitionType { get; set; }

    /// <summary>
    /// Without an XmlElement attribute, XmlSerializer writes this under its property name.
    /// </summary>
    public String Pr_GameSaveCompetitionInfoFileName { get; set; }

    [XmlElement("PlayerTeamId")]
    public Int64 Pr_PlayerTeamId { get; set; }

    [XmlElement("OpponentTeamId")]
    public Int64? Pr_OpponentTeamId { get; set; }

    [XmlElement("DifficultySelected")]
    public Boolean Pr_DifficutySelected { get; set; }

    [XmlElement("Difficulty")]
    public En_DifficultyLevel Pr_Difficulty { get; set; }

    [XmlElement("SetLength")]
    public Int32 Pr_SetLength { get; set; }

    [XmlElement("TieBreakLength")]
    public Int32 Pr_TieBreakLength { get; set; }

    [XmlElement("GameOverPopupHasBeenShowed")]
    public Boolean Pr_GameOverPopupHasBeenShowed { get; set; }

    [XmlElement("CurrentGameSavedFileName")]
    public String Pr_CurrentGameSavedFileName { get; set; }

    [XmlElement("LastEffectId")]
    public Int32 Pr_LastEffectId;

    [XmlElement("TournamentSaved", typeof(TournamentSaved))]
    public TournamentSaved Pr_Tournament { get; set; }

    // Statistics
    [XmlElement("TorunamentSavedStatistics", typeof(TournamentSavedStatistics))]
    public TournamentSavedStatistics Pr_TournamentSavedStatistics { get; set; }

    /// <summary>
    /// Not serialized, so it stays null after loading until code assigns it.
    /// </summary>
    [XmlIgnore()]
    public GameSaveMatchData Pr_MatchData { get; set; }

    public Boolean IsPlayerTeamSelectionStage()
    {
        if(Pr_MatchData == null)
        {
            return Pr_PlayerTeamId == 0;
        }

        return Pr_MatchData.IsPlayerTeamSelectionStage();
    }

    public void CancelLastTeamSelection()
    {
        if(Pr_MatchData == null)
        {
            Pr_PlayerTeamId = 0;
        }
        else
        {
            Pr_MatchData.CancelLastTeamSelection();
            // Copies the id back so the saved value matches the match data after the undo.
            Pr_PlayerTeamId = Pr_MatchData.Pr_PlayerTeamId;
        }
    }
}
