/*
 * Tournament-wide save data written as XML elements: the current tournament phase, a flag named
 * RandomTournament, and whether the game-over popup has been shown.
 */
using System.Xml.Serialization;
using En_TournamentPhase = Tournament.TournamentPhase;

[XmlRoot("GameSaveTournamentInfo")]
public class GameSaveTournamentInfo
{
    public GameSaveTournamentInfo()
    {
    }

    [XmlElement("Phase")]
    public En_TournamentPhase Pr_TournamentPhase { get; set; }

    [XmlElement("RandomTournament")]
    public bool Pr_RandomTournament { get; set; }
    [XmlElement("GameOverPopupShowed")]
    public bool Pr_GameOverPopupHasBeenShowed { get; set; }
}
