using System.Xml.Serialization;
using System.Collections.Generic;

[XmlRoot("TournamentMatchTeam")]
public class TournamentMatchTeam
{
	/// <summary>
	/// -1 marks an unset id or position, since 0 is a valid value for these fields.
	/// </summary>
	public TournamentMatchTeam()
	{
		Pr_MatchId = -1;
		Pr_GroupId = -1;
		Pr_TeamPos = -1;
		Pr_TeamPosLast = -1;
	}

	//Soll vorher in Gruppe gespielt werden
	[XmlElement("from_group")]
	public bool Pr_FromGroup { get; set; }

	[XmlElement("group_id")]
	public int Pr_GroupId { get; set; }

	[XmlElement("team_pos")]
	public int Pr_TeamPos { get; set; }

	//Platzposition 2 im Starting Pool
	[XmlElement("pos_starting")]
	public bool Pr_PosStarting { get; set; }
	
	[XmlElement("match_id")]
	public int Pr_MatchId { get; set; }

	[XmlElement("winning_team")]
	public bool Pr_WinningTeam { get; set; }

	[XmlElement("team_first")]
	public bool Pr_TeamFirst { get; set; }

	//GroupId von vorheriger Stage
	//Kann aus allen vorherigen Stages ein x kommen
	//Darum liste um weitere abfragen vorzunehmen
	[XmlArray("group_id_last")]
	[XmlArrayItem("group_id", typeof(int))]
	public List<int> Pr_GroupIdLast { get; set; }

	//Platzierung von vorheriger Stage
	//Sieger, Dritter, Erster, Zweiter......
	[XmlElement("team_pos_last")]
	public int Pr_TeamPosLast { get; set; }

	//Wenn true verweist das TeamTag auf die besten Teams in der Phase
	[XmlElement("from_best_teams")]
	public bool Pr_FromBestTeams { get; set; }
}
