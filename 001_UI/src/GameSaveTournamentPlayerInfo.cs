/*
 * Pairs a player id, written as an XML attribute, with the starting position that GameSaveTeamInfo
 * reads back when building team saves.
 */
using System;
using System.Xml.Serialization;

[XmlRoot("GameSaveTournamentPlayerInfo")]
public class GameSaveTournamentPlayerInfo
{
    public GameSaveTournamentPlayerInfo()
    {
    }

    [XmlAttribute("PlayerId")]
    public Int64 Pr_PlayerId { get; set; }
    [XmlElement("startingPosition")]
    public En_StartingPosition Pr_StartingPosition { get; set; }
}
