/*
 * Holds one match for XML serialization, with its time stored as text through a TimeSpan and
 * combined with its date. It also keeps a stadium and team entries that can be searched by match
 * id.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

[XmlRoot("TournamentMatchDay")]
public class TournamentMatchDay
{
	public TournamentMatchDay()
	{
		Pr_Teams = new List<TournamentMatchTeam>();
	}

	[XmlElement("id")]
	public int Pr_MatchId { get; set; }

	[XmlIgnore]
	public TimeSpan Pr_Time { get; set; }	

	[XmlElement("time")]
	public string Pr_TimeString 
	{
		get { return Pr_Time.ToString(); }
		set
		{ 
			// Throws on malformed text, so a bad time element fails deserialization.
			Pr_Time = TimeSpan.Parse(value); 
		}	
	}

	[XmlElement("date", DataType = "date")]
	public DateTime Pr_Date { get; set; }

	//Kombi aus Date und Time
	[XmlIgnore]
	public DateTime Pr_DateTime
	{
		get
		{
			// A midnight date plus 21:00 gives that day at 21:00.
			DateTime vrlDateTime = Pr_Date.Add(Pr_Time);
			return vrlDateTime;
		}
	}

	[XmlElement("stadium_id")]
	public int Pr_StadiumId { get; set; }

	[XmlElement("stadium_tag")]
	public string Pr_StadiumTag { get; set; }

	//Liste mit Teams, die im Match spielen
	//Werte max 2
	[XmlArray("MatchTeamList")]	
	[XmlArrayItem("TournamentMatchTeam", typeof(TournamentMatchTeam))]									 
	public List<TournamentMatchTeam> Pr_Teams { get; set; }

	public bool GetTeamsFromMatchId(int vrpMatchId)
	{
		// Entries left at -1 never match, even when -1 is requested.
		return Pr_Teams.FirstOrDefault(vrlT => vrlT.Pr_MatchId != -1 && (vrlT.Pr_MatchId == vrpMatchId)) != null;
	}
}
