using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

//Speichert die Grundinformation eine Turnierphase wie Name usw.
[XmlRoot("TournamentStage")]
public class TournamentStage
{
	public TournamentStage()
	{
		Pr_Matches = new List<TournamentMatchDay>();
		Pr_Groups = new List<TournamentGroup>();
		Pr_CopyPointsFromEarlierStage = En_TournamentCopyPoints.DontCopy;
	}	

	[XmlElement("id")]
	public int Pr_StageId { get; set; }

	//Bezeichnung einer Stage (zB Round of 16 / Group Stage)
	[XmlElement("name_tag")]
	public string Pr_NameTag { get; set; }

	//Sollen und welche Punkte nach dem die Gruppenphase ausgespielt wurde, weitergegeben werden
	[XmlElement("copyPointsFromEarlierStage")]
	public En_TournamentCopyPoints Pr_CopyPointsFromEarlierStage { get; set; }

	//Knockout oder GroupStage
	[XmlElement("Phase")]
	public En_TournamentPhase Pr_Phase { get; set; }	

	//Liste mit Gruppen
	[XmlArray("Groups")]
	[XmlArrayItem("TournamentGroup", typeof(TournamentGroup))]
	public List<TournamentGroup> Pr_Groups { get; set; }

	[XmlArray("Matches")]
	[XmlArrayItem("TournamentMatchDay", typeof(TournamentMatchDay))]
	public List<TournamentMatchDay> Pr_Matches { get; set; }	

	public void FillSave(TournamentStageSaved vrpSaved)
	{
		vrpSaved.Pr_StageId = Pr_StageId;
	}

	public bool ContainsGroups()
	{
		return Pr_Groups.Count != 0;
	}

	public bool ContainsMatches()
	{
		return Pr_Matches.Count != 0;
	}

	public TournamentGroup GetGroupById(int vrpGroupId)
	{
        for (int i = 0; i < Pr_Groups.Count; i++)
        {
            if (Pr_Groups[i].Pr_GroupId == vrpGroupId)
                return Pr_Groups[i];
        }

        return null;
    }

	/// <summary>
	/// Stage-level matches win over group matches that share the same id.
	/// </summary>
	public TournamentMatchDay GetMatchById(int vrpMatchId)
	{
		//Erst in Matches von der Stage suchen
		TournamentMatchDay vrlFoundMatch = Pr_Matches.Find(vrlMatch => vrlMatch.Pr_MatchId == vrpMatchId);
		if(vrlFoundMatch == null)
		{
			//Wenns mit null zurückkommt (gar nicht in Matches drin) wird in den Gruppen danach gesucht
			TournamentGroup vrlFoundGroup = Pr_Groups.Find(vrlGroup => vrlGroup.GetMatchById(vrpMatchId) != null);
			return vrlFoundGroup != null ? vrlFoundGroup.GetMatchById(vrpMatchId) : null;
		}
		return vrlFoundMatch;
	}

	//Gibt Anzahl Gruppen zurück
	public int GetGroupCount()
	{
		return Pr_Groups.Count;
	}

	/// <summary>
	/// Return all Matches from Stages and Groups in one list sorted by times
	/// </summary>
	public List<TournamentMatchDay> GetMatchesSortedByDateTime()
	{
		List<TournamentMatchDay> vrlAllMatches = GetAllMatchesInStage();		
		// OrderBy is stable, so matches at the same date and time keep their stage-then-group
		// order.
		var vrlMatchesInByTime = vrlAllMatches.OrderBy(vrlMatch => vrlMatch.Pr_DateTime);

		return vrlMatchesInByTime.ToList();
	}

	/// <summary>
	/// Gibt eine Liste mit allen Spielen der Stage zurück sortiert nach Datum und Uhrzeit
	/// </summary>
	/// <returns>TournamentMatchDay Liste</returns>
	public List<TournamentMatchDay> GetMatchesSortedByDateAndMatchId()
	{
		List<TournamentMatchDay> vrlAllMatches = GetAllMatchesInStage();		
		//Sort mit zweites Flag nach Spielid
		var vrlMatchesInByTime = vrlAllMatches.OrderBy(vrlMatch => vrlMatch.Pr_Date).ThenBy(vrlMatch => vrlMatch.Pr_MatchId);

		return vrlMatchesInByTime.ToList();
	}

	//Gibt Matches zu einem bestimmten Tag in der Stage zurück.
	//Prüfung direkt gegen Group
	public int GetMatchCountOnDay(DateTime vrpDate, int vrpGroupId = -1)			
	{
		//Wenns das Match ist das auf der Stage ist (kein Bezug zur Group)
		if(vrpGroupId == -1)
		{
			//Direkt in Matches von der Stage suchen
			List<TournamentMatchDay> vrlMatches = Pr_Matches.FindAll(vrlMatch => vrlMatch.Pr_Date == vrpDate);
			return vrlMatches.Count;
		}

		//Es ist eine Gruppe im Match vorhanden
		//Suchen, ob Gruppe noch da ist
		//Es gibt auch den Fall das ein Match in der Group noch nicht angelegt wurde
		//dann ist es null
		TournamentGroup vrlGroup = GetGroupById(vrpGroupId);
		if(vrlGroup != null)
		{
			List<TournamentMatchDay> vrlMatches = vrlGroup.Pr_Matches.FindAll(vrlMatch => vrlMatch.Pr_Date == vrpDate);
			return vrlMatches.Count;
		}
		// An unknown group id yields zero rather than an error.
		return 0;
	}	
	
	//Eine Liste mit allen Spielen der Stage, Stage und Groups in einer Liste zusammengefasst
	public List<TournamentMatchDay> GetAllMatchesInStage()
	{
		//ListMatches kommt mit Referenz zurück
		//darum neue Liste anlegen, sonst werden die Daten in
		//der vorhanden Liste modifiziert und es gibnt Verdopplungen
		List<TournamentMatchDay> vrlAllMatches = new List<TournamentMatchDay>(Pr_Matches);

		//Alle Matches aus den Gruppen dazufügen
		foreach(var vrlGroup in Pr_Groups)
		{			
			// Group matches follow stage matches, in group order, which the stable sorts above
			// preserve for ties.
			vrlAllMatches.AddRange(vrlGroup.Pr_Matches);
		}

		return vrlAllMatches;
	}	
}
